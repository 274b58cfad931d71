/*
 * Static helpers that convert between strings and ASCII bytes, and that format a DateTime as day
 * name, day/month/year and 24-hour time.
 */
using System;
using System.Text;

namespace  JalriTia.Domain.Helper
{
    public static class MinovoConvertions
    {
        public static byte[] stringToyByteArray(string inputString)
        {
            // Encoding.ASCII turns each character outside ASCII into '?', so a round trip through
            // byteArrayToString does not restore such text.
            byte[] bytes = Encoding.ASCII.GetBytes(inputString);

            return bytes;
        }

        public static string byteArrayToString(byte[] inputByte)
        {

            return Encoding.ASCII.GetString(inputByte);
        }
        public static string GetStringDate(DateTime input)
        {
            return input.ToString("dddd dd/MM/yyyy HH:mm");
        }

        /// <summary>
        /// Uses the same format as GetStringDate, so both return identical text; the day name and
        /// the '/' separator follow the current culture.
        /// </summary>
        public static string GetBiacedDate(DateTime input)
        {
            return input.ToString("dddd dd/MM/yyyy HH:mm");
        }
    }
}

/*
 * Shared constants and static helpers: role ids, the supported currency list with a
 * case-insensitive membership check, request-id generation, date and time-span formatting and
 * parsing, JSON and ASCII byte conversions, and IP-to-place lookup. The helpers share no state
 * except one HttpClient, which every location lookup reuses. ObjectToByteArray and
 * ByteArrayToObject work as a pair. Both use the same serializer settings, so bytes written by one
 * read back through the other.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace JalriTia.Domain.Constants;

/// <summary>
/// Numeric role ids from 1 to 8, each one distinct.
/// </summary>
public static class UserRolesConstant
{
    public static int BaseUser = 1;
    public static int Author = 2;
    public static int Moderator = 3;
    public static int CustomerCare = 4;
    public static int Admin = 5;
    public static int PrintingPress = 6;
    public static int Publisher = 7;
    public static int Transport = 8;
}

/// <summary>
/// Code holds the three-letter currency code that IsSupported compares against, and Label is
/// display text.
/// </summary>
public class CurrencyOption
{
    public string Code { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
}

public static class SupportedCurrencies
{
    public static readonly List<CurrencyOption> All = new()
    {
        new CurrencyOption { Code = "NGN", Label = "Nigerian Naira (₦)" },
        new CurrencyOption { Code = "USD", Label = "US Dollar ($)" },
        new CurrencyOption { Code = "GBP", Label = "British Pound (£)" },
        new CurrencyOption { Code = "EUR", Label = "Euro (€)" },
        new CurrencyOption { Code = "CAD", Label = "Canadian Dollar (C$)" },
        new CurrencyOption { Code = "GHS", Label = "Ghanaian Cedi (₵)" },
        new CurrencyOption { Code = "KES", Label = "Kenyan Shilling (KSh)" },
        new CurrencyOption { Code = "ZAR", Label = "South African Rand (R)" },
        new CurrencyOption { Code = "UGX", Label = "Ugandan Shilling (USh)" },
        new CurrencyOption { Code = "TZS", Label = "Tanzanian Shilling (TSh)" },
        new CurrencyOption { Code = "RWF", Label = "Rwandan Franc (FRw)" },
        new CurrencyOption { Code = "ZMW", Label = "Zambian Kwacha (ZK)" },
        new CurrencyOption { Code = "XAF", Label = "Central African CFA Franc" },
        new CurrencyOption { Code = "XOF", Label = "West African CFA Franc" },
        new CurrencyOption { Code = "SLL", Label = "Sierra Leonean Leone" },
        new CurrencyOption { Code = "EGP", Label = "Egyptian Pound (E£)" },
        new CurrencyOption { Code = "COP", Label = "Colombian Peso (COL$)" },
        new CurrencyOption { Code = "INR", Label = "Indian Rupee (₹)" },
    };

    /// <summary>
    /// Null or whitespace returns false before any uppercasing, so ToUpperInvariant never runs on
    /// null. Other input is uppercased, so "usd" matches "USD", but a padded " usd" does not match.
    /// </summary>
    public static bool IsSupported(string currency) =>
        !string.IsNullOrWhiteSpace(currency) &&
        All.Exists(c => c.Code == currency.ToUpperInvariant());
}

public class GeneralHelpers
{
    /// <summary>
    /// One client serves every location lookup instead of a new one per call.
    /// </summary>
    private static readonly HttpClient _httpClient = new();

    /// <summary>
    /// The result is "Req", then an 18-digit local timestamp down to ten-thousandths of a second,
    /// then 9 random digits from 100000000 to 999999998, because Next excludes its upper bound. It
    /// is always 30 characters long.
    /// </summary>
    public static string GetNewRequestId()
    {
        var random = new Random().Next(100000000, 999999999);
        return $"Req{DateTime.Now.ToString("yyyyMMddHHmmssffff")}{random}";
    }

    /// <summary>
    /// In a custom format "/" is replaced by the current culture's date separator, so the output
    /// varies with culture.
    /// </summary>
    public static string DateTimeToString(DateTime input) => input.ToString("dd/MM/yyyy HH:mm");
    /// <summary>
    /// Tries culture-aware DateTime.Parse first. On any exception it falls back to an exact
    /// invariant "yyyy-MM-dd HH:mm:ss" parse. If that also fails, including on null input, its
    /// exception reaches the caller.
    /// </summary>
    public static DateTime StringToDateTime(string input)
    {
        try
        {
            return DateTime.Parse(input);
        }
        catch (Exception)
        {
            return DateTime.ParseExact(input, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

    }

    /// <summary>
    /// Hours come from TotalHours cast to int, so whole days fold into the hour count: 1 day 2 h 5
    /// min 3 s gives "26 hrs, 05 mins, 03 secs".
    /// </summary>
    public static string TimeSpanToString(TimeSpan dateDifference) =>
        string.Format("{0:00} hrs, {1:00} mins, {2:00} secs", (int)dateDifference.TotalHours, dateDifference.Minutes, dateDifference.Seconds);
    /// <summary>
    /// Input is a whole number of minutes, so "90" yields 1 h 30 min. Non-numeric input makes
    /// int.Parse throw FormatException. The add-then-subtract around Now yields the same span as
    /// the minute count.
    /// </summary>
    public static TimeSpan StringToTimeSpan(string input)
    {
        var minutes = int.Parse(input);
        var current = DateTime.Now;
        return current.AddMinutes(minutes).Subtract(current);
    }




    #region Percentage & Percentile
    /// <summary>
    /// Division is floating-point because number is a double: 25 of 200 gives 12.5. A zero total
    /// gives Infinity, or NaN when number is also zero.
    /// </summary>
    public static double GetPercent(double number, int totaal) => (number / totaal) * 100;
    #endregion
    #region data structure converters
    /// <summary>
    /// Null returns null. Anything else becomes UTF-8 JSON text under the shared settings, which
    /// ByteArrayToObject can read back.
    /// </summary>
    public byte[] ObjectToByteArray(object obj)
    {
        if (obj == null)
        {
            return null;
        }
        return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(obj, GetJsonSerializerOptions()));
    }

    /// <summary>
    /// A null or empty array returns default(T), which is null for reference types and a zeroed
    /// value for structs.
    /// </summary>
    public static T ByteArrayToObject<T>(byte[] arrBytes)
    {
        if (arrBytes == null || arrBytes.Any() == false)
        {
            return default(T);
        }
        return JsonSerializer.Deserialize<T>(arrBytes, GetJsonSerializerOptions());
    }
    /// <summary>
    /// Builds a new options instance on each call. Property names are kept as declared, output is
    /// indented, trailing commas are tolerated on read, and null properties are left out on write.
    /// </summary>
    private static JsonSerializerOptions GetJsonSerializerOptions()
    {
        var settings = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            WriteIndented = true,
            AllowTrailingCommas = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };
        return settings;
    }
    #endregion
    #region Byte converters
    /// <summary>
    /// ASCII encoding turns any character above 0x7F into '?', so non-ASCII text does not
    /// round-trip through these two methods.
    /// </summary>
    public static byte[] stringToyByteArray(string inputString)
    {
        return Encoding.ASCII.GetBytes(inputString);
    }
    /// <summary>
    /// Bytes above 0x7F decode to '?'.
    /// </summary>
    public static string byteArrayToString(byte[] inputByte)
    {
        return Encoding.ASCII.GetString(inputByte);
    }
    #endregion
    #region Other Helpeers

    /// <summary>
    /// "dddd" gives the full day name in the current culture, and both methods produce identical
    /// text.
    /// </summary>
    public static string GetStringDate(DateTime input) { return input.ToString("dddd dd/MM/yyyy HH:mm"); }
    public static string GetBiacedDate(DateTime input) { return input.ToString("dddd dd/MM/yyyy HH:mm"); }

    // Resolves an IP to a human-readable place (ip-api.com, no API key needed).
    // Returns "Unknown" for anything it can't resolve — loopback/private LAN
    // IPs, network failures, rate limits, malformed responses — so callers
    // can always treat this as a display-only, never-thrown-on value.
    public static async Task<string> GetLocationFromIpAsync(string ip)
    {
        if (string.IsNullOrWhiteSpace(ip) || ip == "Unknown"
            || ip.StartsWith("127.") || ip.StartsWith("::1")
            || ip.StartsWith("192.168.") || ip.StartsWith("10.")
            || (ip.StartsWith("172.") && int.TryParse(ip.Split('.')[1], out var second) && second >= 16 && second <= 31))
            return "Unknown";

        try
        {
            // ip-api.com's free tier is plain HTTP only.
            var url = $"http://ip-api.com/json/{ip}?fields=status,message,city,regionName,country";
            var json = await _httpClient.GetStringAsync(url);
            using var doc = JsonDocument.Parse(json);
            var root = doc.RootElement;

            // GetProperty throws when "status" is absent, and the catch turns that into "Unknown".
            if (root.GetProperty("status").GetString() != "success") return "Unknown";

            var city = root.TryGetProperty("city", out var cp) ? cp.GetString() : null;
            var region = root.TryGetProperty("regionName", out var rp) ? rp.GetString() : null;
            var country = root.TryGetProperty("country", out var kp) ? kp.GetString() : null;
            // Picks the most detailed label available. With no country the result is "Unknown",
            // and with no city it is the country alone. A region equal to the city is dropped, so
            // city "Lagos" with region "Lagos" gives "Lagos, Nigeria".
            if (string.IsNullOrEmpty(country)) return "Unknown";
            if (string.IsNullOrEmpty(city)) return country;
            if (!string.IsNullOrEmpty(region) && region != city) return $"{city}, {region}, {country}";
            return $"{city}, {country}";
        }
        catch
        {
            // Deliberately a human-readable label, not the raw IP.
            return "Unknown";
        }
    }

    #endregion

}

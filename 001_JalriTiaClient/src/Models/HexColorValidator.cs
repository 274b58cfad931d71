/*
 * Accepts an optional leading # and three or six hex digits, and returns the six-digit form with
 * #; letter case is kept.
 */
namespace JalriTia.Client.Models;

public static class HexColorValidator
{
    public static bool TryNormalize(string? input, out string normalized)
    {
        normalized = string.Empty;

        if (string.IsNullOrWhiteSpace(input))
        {
            return false;
        }

        var value = input.Trim();
        if (value.StartsWith('#'))
        {
            value = value[1..];
        }

        if (value.Length == 3 && value.All(Uri.IsHexDigit))
        {
            // Each digit is doubled: "#a1f" becomes "#aa11ff".
            normalized = $"#{value[0]}{value[0]}{value[1]}{value[1]}{value[2]}{value[2]}";
            return true;
        }

        if (value.Length == 6 && value.All(Uri.IsHexDigit))
        {
            normalized = "#" + value;
            return true;
        }

        // Four- and eight-digit forms, and any other length, are rejected.
        return false;
    }
}

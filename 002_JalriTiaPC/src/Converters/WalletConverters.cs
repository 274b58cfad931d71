/*
 * Wallet history converters for one-way bindings: one writes a signed coin amount as a label, the
 * other picks its brush.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace JalriTia.PC.Converters;

/// <summary>A signed coin amount as "+n" or "−n" for the wallet history.</summary>
public class CoinAmountLabelConverter : IValueConverter
{
    public static readonly CoinAmountLabelConverter Instance = new();

    /// <summary>
    /// Non-int values give an empty string; a negative amount is negated so it prints after a minus
    /// sign with group separators, e.g. -1500 gives "−1,500" in an en-US culture, and 0 gives "+0".
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int amount ? (amount < 0 ? $"−{-amount:N0}" : $"+{amount:N0}") : string.Empty;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Red for coins spent, the accent green for coins received.</summary>
public class CoinAmountColorConverter : IValueConverter
{
    public static readonly CoinAmountColorConverter Instance = new();

    private static readonly IBrush Spent = new SolidColorBrush(Color.Parse("#B23A34"));
    private static readonly IBrush Received = new SolidColorBrush(Color.Parse("#1B5E20"));

    /// <summary>
    /// Zero and non-int values get the received brush; only a negative int counts as spent.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int amount && amount < 0 ? Spent : Received;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

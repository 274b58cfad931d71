/*
 * Avalonia one-way converter that shows a 0-based page index as a 1-based page number.
 */
using System.Globalization;
using Avalonia.Data.Converters;

namespace JalriTia.PC.Converters;

/// <summary>A 0-based page index shown as the 1-based page number.</summary>
public class PageNumberConverter : IValueConverter
{
    public static readonly PageNumberConverter Instance = new();

    /// <summary>
    /// Only ints are shifted: 0 becomes 1 and 4 becomes 5. Any other value, null included, passes
    /// through unchanged.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int index ? index + 1 : value;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

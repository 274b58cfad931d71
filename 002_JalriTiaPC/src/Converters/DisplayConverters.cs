using System.Globalization;
using Avalonia.Data.Converters;

namespace JalriTia.PC.Converters;

/// <summary>True for a string with any non-blank text; used to show error and status lines.</summary>
public class StringNotEmptyConverter : IValueConverter
{
    public static readonly StringNotEmptyConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => !string.IsNullOrWhiteSpace(value as string);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The play/pause button glyph: pause while playing, play otherwise (both in the DejaVu fonts the desktop has).</summary>
public class BoolToPlayPauseGlyphConverter : IValueConverter
{
    public static readonly BoolToPlayPauseGlyphConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? "❚❚" : "▶";

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

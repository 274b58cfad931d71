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

/// <summary>True for a non-zero count; shows a list's section when it has items.</summary>
public class NonZeroToBoolConverter : IValueConverter
{
    public static readonly NonZeroToBoolConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int count && count != 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>True for a zero count; shows a list's empty notice.</summary>
public class ZeroToBoolConverter : IValueConverter
{
    public static readonly ZeroToBoolConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is int count && count == 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The title text printed on a cover placeholder, in the shared cover-art layout.</summary>
public class TitleWrappedTextConverter : IValueConverter
{
    public static readonly TitleWrappedTextConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => JalriTia.Client.Content.BookCoverArt.WrapTitle(value as string);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The title id for CoverImageLoader.TitleId, or 0 (no request) when the title has no cover.</summary>
public class TitleCoverIdConverter : IValueConverter
{
    public static readonly TitleCoverIdConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is JalriTia.Domain.Dtos.ContentDtos.TitleSummaryVm { HasCoverImage: true } title ? title.Id : 0L;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

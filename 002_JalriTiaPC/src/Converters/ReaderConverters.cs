/*
 * Converters the text reader (ReaderView) and the comments screen (CommentsView) bind, named as
 * their views use them: reader font preference → font family, block type → weight, image bytes →
 * bitmap, zero count → "empty" flag, like state → heart glyph and brush, role badge → visibility
 * and text colour.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace JalriTia.PC.Converters;

/// <summary>A reader font preference key ("Literata", "OpenSansRegular", "Merriweather" …) → a family with installed fallbacks.</summary>
public class FontFamilyPreferenceConverter : IValueConverter
{
    public static readonly FontFamilyPreferenceConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => new FontFamily((value as string) switch
        {
            "OpenSansRegular" or "OpenSans" => "Open Sans, DejaVu Sans, Nimbus Sans, sans-serif",
            "Literata" => "Literata, DejaVu Serif, Nimbus Roman, serif",
            null or "" => "DejaVu Serif, serif",
            var name => $"{name}, DejaVu Serif, serif",
        });

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Headings ("H1".."H6") are bold; paragraphs keep the normal weight.</summary>
public class BlockTypeToFontWeightConverter : IValueConverter
{
    public static readonly BlockTypeToFontWeightConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is string { Length: 2 } block && block[0] == 'H' && char.IsDigit(block[1]) ? FontWeight.Bold : FontWeight.Normal;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Image bytes (an illustration, a comic page) → a bitmap; nothing for no or unreadable bytes.</summary>
public class BytesToBitmapConverter : IValueConverter
{
    public static readonly BytesToBitmapConverter Instance = new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not byte[] { Length: > 0 } bytes)
            return null;
        try
        {
            return new Bitmap(new MemoryStream(bytes));
        }
        catch (Exception)
        {
            return null;
        }
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>True for a count of zero; shows "nothing here yet" notices.</summary>
public class ZeroToBoolConverter : IValueConverter
{
    public static readonly ZeroToBoolConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Liked → a filled heart, otherwise an empty one.</summary>
public class BoolToHeartGlyphConverter : IValueConverter
{
    public static readonly BoolToHeartGlyphConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? "♥" : "♡";

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Liked → the error red used for hearts, otherwise the muted grey.</summary>
public class BoolToLikedBrushConverter : IValueConverter
{
    public static readonly BoolToLikedBrushConverter Instance = new();

    private static readonly IBrush Liked = new SolidColorBrush(Color.Parse("#B23A34"));
    private static readonly IBrush NotLiked = new SolidColorBrush(Color.Parse("#9E9E9E"));

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is true ? Liked : NotLiked;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>A badge shows for the roles RoleBadgeColorConverter colours; a plain reader gets none.</summary>
public class RoleBadgeVisibleConverter : IValueConverter
{
    public static readonly RoleBadgeVisibleConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is "Author" or "Publisher" or "Moderator" or "Admin";

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Dark text on the light-green moderator badge, white on the others.</summary>
public class RoleBadgeTextColorConverter : IValueConverter
{
    public static readonly RoleBadgeTextColorConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is "Moderator" ? Brushes.Black : Brushes.White;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

using Avalonia;
using System.Collections.Generic;
using System.Globalization;
using JalriTia.Client.Models;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace JalriTia.PC.Converters;

/// <summary>
/// Resolves a <see cref="ReaderTheme"/> (plus, for the custom theme, an optional
/// background hex and gradient start/end hex values) into a background brush for
/// the reading view. Bound multi-value as theme, custom background, gradient start,
/// gradient end. A custom gradient wins over a custom solid colour; anything
/// unparsable falls back to the theme's stock background.
/// </summary>
public class ReaderThemeToBackgroundBrushConverter : IMultiValueConverter
{
    public static readonly ReaderThemeToBackgroundBrushConverter Instance = new();

    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (values == null || values.Count < 1 || values[0] is not ReaderTheme theme)
        {
            return new SolidColorBrush(ResolveThemeBackground(ReaderTheme.Light), opacity: 1.0);
        }

        var customBackground = values.Count > 1 ? values[1] as string : null;
        var gradientStart = values.Count > 2 ? values[2] as string : null;
        var gradientEnd = values.Count > 3 ? values[3] as string : null;

        if (theme == ReaderTheme.Custom)
        {
            if (TryParseHex(gradientStart, out var start) && TryParseHex(gradientEnd, out var end))
            {
                // Vertical top → bottom gradient.
                return new LinearGradientBrush
                {
                    StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                    EndPoint = new RelativePoint(0.0, 1.0, RelativeUnit.Relative),
                    GradientStops = new GradientStops
                    {
                        new GradientStop(start, 0.0),
                        new GradientStop(end, 1.0),
                    },
                };
            }
            if (TryParseHex(customBackground, out var solid))
            {
                return new SolidColorBrush(solid, opacity: 1.0);
            }
        }

        return new SolidColorBrush(ResolveThemeBackground(theme), opacity: 1.0);
    }

    /// <summary>Theme → background colour. Sepia gets a warm parchment; Dark a near-black; Light an off-white.</summary>
    internal static Color ResolveThemeBackground(ReaderTheme theme) => theme switch
    {
        ReaderTheme.Parchment => Color.Parse("#F1E7D0"),
        ReaderTheme.Dark  => Color.Parse("#121212"),
        _                 => Color.Parse("#FCF9F8"), // Light + Custom fallback
    };

    /// <summary>Parses a hex colour; blank or invalid input yields false and a transparent colour.</summary>
    internal static bool TryParseHex(string? hex, out Color color)
    {
        color = Colors.Transparent;
        if (string.IsNullOrWhiteSpace(hex))
        {
            return false;
        }
        return Color.TryParse(hex, out color);
    }
}

/// <summary>
/// Resolves a <see cref="ReaderTheme"/> (plus, for the custom theme, an optional
/// text hex) into a foreground (body text) brush for the reading view. Sepia
/// uses a warm-ink brown, Dark uses near-white, Light uses near-black.
/// </summary>
public class ReaderThemeToTextColorConverter : IMultiValueConverter
{
    public static readonly ReaderThemeToTextColorConverter Instance = new();

    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (values == null || values.Count < 1 || values[0] is not ReaderTheme theme)
        {
            return new SolidColorBrush(Color.Parse("#1F1F1F"), opacity: 1.0);
        }

        var customText = values.Count > 1 ? values[1] as string : null;
        if (theme == ReaderTheme.Custom && ReaderThemeToBackgroundBrushConverter.TryParseHex(customText, out var custom))
        {
            return new SolidColorBrush(custom, opacity: 1.0);
        }

        return new SolidColorBrush(theme switch
        {
            ReaderTheme.Parchment => Color.Parse("#3B2F1E"),
            ReaderTheme.Dark  => Color.Parse("#E6E6E6"),
            _                 => Color.Parse("#1F1F1F"),
        }, opacity: 1.0);
    }
}

/// <summary>
/// Converts a gradient preset's start/end hex colors into a LinearGradientBrush, so
/// a row can preview the actual gradient. Bound multi-value as
/// <c>{Binding Start}</c>/<c>{Binding End}</c>. Falls back to a transparent brush on
/// an unparsable hex so the swatch never shows a junk color.
/// </summary>
public class GradientPresetBrushConverter : IMultiValueConverter
{
    public static readonly GradientPresetBrushConverter Instance = new();

    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (values != null && values.Count == 2 &&
            values[0] is string start && values[1] is string end &&
            ReaderThemeToBackgroundBrushConverter.TryParseHex(start, out var s) &&
            ReaderThemeToBackgroundBrushConverter.TryParseHex(end, out var e))
        {
            // Diagonal so the preview reads as a proper gradient swatch.
            return new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1.0, 1.0, RelativeUnit.Relative),
                GradientStops = new GradientStops
                {
                    new GradientStop(s, 0.0),
                    new GradientStop(e, 1.0),
                },
            };
        }
        return new SolidColorBrush(Colors.Transparent, 1.0);
    }
}

/// <summary>
/// Formats a timestamp as a short relative time ("just now", "5m ago", "3d ago"),
/// falling back to a date for anything a month or older.
/// </summary>
public class RelativeTimeConverter : IValueConverter
{
    public static readonly RelativeTimeConverter Instance = new();

    public object Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not System.DateTime dt) return string.Empty;
        var utc = dt.ToUniversalTime();
        var span = System.DateTime.UtcNow - utc;
        if (span.TotalSeconds < 60) return "just now";
        if (span.TotalMinutes < 60) return $"{(int)span.TotalMinutes}m ago";
        if (span.TotalHours < 24) return $"{(int)span.TotalHours}h ago";
        var days = span.TotalDays;
        if (days < 7) return $"{(int)days}d ago";
        if (days < 30) return $"{(int)(days / 7)}w ago";
        return dt.ToLocalTime().ToString("MMM d, yyyy", culture);
    }

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => throw new System.NotSupportedException();
}

/// <summary>
/// Returns a gold brush when the value meets the threshold (param),
/// grey otherwise — used for review star glyphs.
/// </summary>
public class ReviewStarColorConverter : IValueConverter
{
    public static readonly ReviewStarColorConverter Instance = new();

    private static readonly IBrush Filled =
        new SolidColorBrush(Color.Parse("#D4AF37"), opacity: 1.0);
    private static readonly IBrush Unfilled =
        new SolidColorBrush(Color.Parse("#C8C8C8"), opacity: 1.0);

    public object Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
    {
        var rating = value is int i ? i : 0;
        var threshold = parameter is string s && int.TryParse(s, out var t) ? t : 0;
        return rating >= threshold ? Filled : Unfilled;
    }

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => throw new System.NotSupportedException();
}

/// <summary>
/// Brush by support ticket status — "Resolved"/"Closed" get the muted grey,
/// all others (including "Open") get the green accent.
/// </summary>
public class SupportTicketStatusColorConverter : IValueConverter
{
    public static readonly SupportTicketStatusColorConverter Instance = new();

    private static readonly IBrush Active =
        new SolidColorBrush(Color.Parse("#1B5E20"), opacity: 1.0);
    private static readonly IBrush Done =
        new SolidColorBrush(Color.Parse("#9E9E9E"), opacity: 1.0);

    public object Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => value is string status && (status == "Resolved" || status == "Closed") ? Done : Active;

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => throw new System.NotSupportedException();
}

/// <summary>
/// Turns a title id (Int64) and a title into a diagonal cover-gradient brush
/// for cover placeholders, using the shared cover-art gradient rules.
/// </summary>
public class TitleGradientBrushConverter : IMultiValueConverter
{
    public static readonly TitleGradientBrushConverter Instance = new();

    public object Convert(IList<object?> values, System.Type targetType, object? parameter, CultureInfo culture)
    {
        var titleId = values.Count > 0 && values[0] is long id ? id : 0L;
        var coverTitle = values.Count > 1 && values[1] is string title ? title : string.Empty;
        var (start, end) = JalriTia.Client.Content.BookCoverArt.GradientFor(
            titleId,
            coverTitle);

        return new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1.0, 1.0, RelativeUnit.Relative),
            GradientStops = new GradientStops
            {
                new GradientStop(Color.Parse(start), 0.0),
                new GradientStop(Color.Parse(end), 1.0),
            },
        };
    }
}

/// <summary>
/// Maps a raw transaction Type enum string (as sent by the API) to a
/// human-readable label. Unknown values are shown as they are.
/// </summary>
public class TxnTypeLabelConverter : IValueConverter
{
    public static readonly TxnTypeLabelConverter Instance = new();

    public object Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => value is string s ? s switch
        {
            "ChapterUnlock" => "Chapter unlock",
            "PhysicalOrderPayment" => "Print order payment",
            "PhysicalOrderRefund" => "Print order refund",
            "AiSubscriptionPurchase" => "AI subscription",
            "CoinPurchase" => "Coin purchase",
            "OgCredit" => "Early-buyer credit",
            "AdminGrant" => "Coins granted",
            _ => s,
        } : "Transaction";

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => throw new System.NotSupportedException();
}

/// <summary>Maps a transaction Type enum string to a display glyph.</summary>
public class TxnTypeGlyphConverter : IValueConverter
{
    public static readonly TxnTypeGlyphConverter Instance = new();

    public object Convert(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => value is string s ? s switch
        {
            "ChapterUnlock" => "🔓",
            "PhysicalOrderPayment" or "PhysicalOrderRefund" => "📦",
            "AiSubscriptionPurchase" => "✨",
            "CoinPurchase" => "🪙",
            "OgCredit" or "AdminGrant" => "🎁",
            _ => "💰",
        } : "💰";

    public object ConvertBack(object? value, System.Type targetType, object? parameter, CultureInfo culture)
        => throw new System.NotSupportedException();
}

/*
 * Converters the library (LibraryView) and notifications (NotificationsView) screens bind, named as
 * their views use them: non-zero count → "has items" flag, title name → wrapped cover text, title
 * summary → cover id, notification type → glyph.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using JalriTia.Client.Content;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.PC.Converters;

/// <summary>True for a count above zero; shows a shelf only when it has items.</summary>
public class NonZeroToBoolConverter : IValueConverter
{
    public static readonly NonZeroToBoolConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is int count && count != 0;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>A title's name as the cover placeholder prints it (BookCoverArt.WrapTitle).</summary>
public class TitleWrappedTextConverter : IValueConverter
{
    public static readonly TitleWrappedTextConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => BookCoverArt.WrapTitle(value as string);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>The id CoverImageLoader.TitleId fetches for a title card: 0 (keep the placeholder) when it has no cover.</summary>
public class TitleCoverIdConverter : IValueConverter
{
    public static readonly TitleCoverIdConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is TitleSummaryVm { HasCoverImage: true } title ? title.Id : 0L;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>A notification's type (NotificationType's name) → the glyph in its round badge.</summary>
public class NotificationTypeGlyphConverter : IValueConverter
{
    public static readonly NotificationTypeGlyphConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as string) switch
    {
        "NewChapterPublished" => "📖",
        "CommentReply" => "↩",
        "NewCommentOnYourChapter" => "💬",
        "ChapterFlagged" => "⚑",
        _ => "🔔",
    };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

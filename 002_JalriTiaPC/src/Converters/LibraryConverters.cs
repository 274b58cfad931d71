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

/// <summary>A notification's type (NotificationType's name) → the glyph in its round badge.</summary>
public class NotificationTypeGlyphConverter : IValueConverter
{
    public static readonly NotificationTypeGlyphConverter Instance = new();

    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as string) switch
    {
        "NewChapterPublished" => "¶",
        "CommentReply" => "↩",
        "NewCommentOnYourChapter" => "✎",
        "ChapterFlagged" => "⚑",
        _ => "•",
    };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

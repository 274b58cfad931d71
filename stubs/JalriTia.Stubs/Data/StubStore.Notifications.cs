/*
 * Part of the backend API stand-in: the notifications table and the
 * one way rows get into it. The code paths where the backend makes one call AddNotification: a reply to a
 * comment (CommentReply, to the parent's author), a comment on a chapter (NewCommentOnYourChapter, to
 * the title's author) and a chapter edit reaching readers (NewChapterPublished, to the edition's owners
 * and the title's wishlisters; AuthorEndpoints.UpdateChapter).
 */
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class StubNotification
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public NotificationType Type { get; set; }
    public string Message { get; set; } = string.Empty;
    /// <summary>The name of the title the chapter belongs to.</summary>
    public string? MediaTitle { get; set; }
    public long? ChapterId { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreatedAtUtc { get; set; }
}

public partial class StubStore
{
    public List<StubNotification> Notifications { get; set; } = [];

    /// <summary>Adds an unread notification for the user about the chapter; its MediaTitle is the chapter's title name.</summary>
    public StubNotification AddNotification(long userId, NotificationType type, long chapterId, string message)
    {
        lock (Gate)
        {
            var titleId = Editions.FirstOrDefault(e => e.Id == Chapters.FirstOrDefault(c => c.Id == chapterId)?.EditionId)?.TitleId;
            var notification = new StubNotification
            {
                Id = NewId(),
                UserId = userId,
                Type = type,
                Message = message,
                MediaTitle = Titles.FirstOrDefault(t => t.Id == titleId)?.Name,
                ChapterId = chapterId,
                CreatedAtUtc = DateTime.UtcNow,
            };
            Notifications.Add(notification);
            return notification;
        }
    }
}

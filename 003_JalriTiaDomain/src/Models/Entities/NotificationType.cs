namespace JalriTia.Domain.Models.Entities;

public enum NotificationType
{
    NewChapterPublished = 0,
    CommentReply = 1,
    NewCommentOnYourChapter = 2,
    ChapterFlagged = 3,
    AuthorLinkRequested = 4,
    /// <summary>The terms or privacy document was updated.</summary>
    TermsUpdated = 5,
    /// <summary>A refund was flagged as likely abuse.</summary>
    RefundFlagRaised = 6
}

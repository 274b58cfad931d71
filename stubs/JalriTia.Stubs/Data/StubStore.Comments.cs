/*
 * Part of the backend API stand-in: the comment rows of its database used by
 * Endpoints/CommentEndpoints.cs. Replies point at their top-level thread; a deleted comment is kept
 * with IsDeleted and who deleted it.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubComment> Comments { get; set; } = [];
    public List<StubCommentLike> CommentLikes { get; set; } = [];

    partial void CountComments(long titleId, DateTime since, DateTime until, ref int count)
    {
        var chapterIds = ChapterIdsOfTitle(titleId);
        count += Comments.Count(c => !c.IsDeleted && chapterIds.Contains(c.ChapterId) && c.CreatedAtUtc >= since && c.CreatedAtUtc < until);
    }
}

public class StubComment
{
    public long Id { get; set; }
    public long ChapterId { get; set; }
    /// <summary>Null for a chapter-level thread; otherwise the paragraph (its index in formattedParagraphs).</summary>
    public int? ParagraphIndex { get; set; }
    /// <summary>Null for a thread; a reply names the top-level thread it belongs to.</summary>
    public long? ParentCommentId { get; set; }
    public long UserId { get; set; }
    public string Text { get; set; } = string.Empty;
    public DateTime CreatedAtUtc { get; set; }
    public bool IsDeleted { get; set; }
    /// <summary>Writer, Author, Admin or Moderator.</summary>
    public string? DeletedByRole { get; set; }
}

public class StubCommentLike
{
    public long CommentId { get; set; }
    public long UserId { get; set; }
    public DateTime CreatedAt { get; set; }
}

/*
 * Stands in for the backend's comment endpoints under api/Comments:
 * - GET ListComments/{chapterId}[?paragraphIndex=n]: the chapter-level threads, or those anchored to
 *   the paragraph; threads newest first, their replies oldest first; deleted comments are left out;
 * - POST PostComment {chapterId, parentCommentId?, paragraphIndex?, text}: a thread, or a reply that
 *   joins the parent's thread (and its paragraph); text 1-2000 characters; a paragraph index must be
 *   one of the chapter's paragraphs; a reply notifies the parent's writer (CommentReply) and any comment
 *   notifies the title's author (NewCommentOnYourChapter), never the poster, nor twice;
 * - GET GetCommentCounts/{chapterId}: open top-level threads per paragraph index;
 * - POST ToggleCommentLike {commentId}: likes or unlikes, gives the new count;
 * - POST DeleteComment {commentId}: by its writer, the title's author, an admin or a moderator.
 * isMine, canDelete and roleBadge (Author for the title's author, else Admin/Moderator/Publisher
 * from the role, else Reader) are computed for the caller.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class CommentEndpoints : IEndpointGroup
{
    private const int MaxLength = 2000;
    private static readonly string[] StaffRoles = ["Admin", "Moderator"];

    public void Map(IEndpointRouteBuilder routes)
    {
        var comments = routes.MapGroup("api/Comments");

        comments.MapGet("ListComments/{chapterId:long}", (long chapterId, int? paragraphIndex, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (_, _, var title))
                    return Reply.Fail("This chapter does not exist or is not published.", StatusCodes.Status404NotFound);
                var live = store.Comments.Where(c => c.ChapterId == chapterId && !c.IsDeleted).ToList();
                var threads = live.Where(c => c.ParentCommentId == null && c.ParagraphIndex == paragraphIndex)
                    .OrderByDescending(c => c.CreatedAtUtc).ThenByDescending(c => c.Id)
                    .Select(thread =>
                    {
                        var vm = Fill(new CommentThreadVm(), thread, title, caller, store);
                        vm.Replies = live.Where(r => r.ParentCommentId == thread.Id).OrderBy(r => r.CreatedAtUtc).ThenBy(r => r.Id)
                            .Select(r => Fill(new CommentVm(), r, title, caller, store)).ToList();
                        return vm;
                    })
                    .ToList();
                return Reply.Ok(threads);
            }
        });

        comments.MapPost("PostComment", (PostCommentViewModel body, Caller caller, StubStore store) =>
        {
            var text = body.Text?.Trim() ?? string.Empty;
            if (text.Length == 0)
                return Reply.Fail("Write something first.");
            if (text.Length > MaxLength)
                return Reply.Fail($"Comments are limited to {MaxLength} characters.");
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(body.ChapterId) is not (var chapter, _, var title))
                    return Reply.Fail("This chapter does not exist or is not published.", StatusCodes.Status404NotFound);
                var paragraphIndex = body.ParagraphIndex;
                long? threadId = null, repliedToUserId = null;
                if (body.ParentCommentId is { } parentId)
                {
                    var parent = store.Comments.FirstOrDefault(c => c.Id == parentId && c.ChapterId == chapter.Id && !c.IsDeleted);
                    if (parent is null)
                        return Reply.Fail("The comment you are replying to is gone.", StatusCodes.Status404NotFound);
                    threadId = parent.ParentCommentId ?? parent.Id;
                    repliedToUserId = parent.UserId;
                    paragraphIndex = store.Comments.First(c => c.Id == threadId).ParagraphIndex;
                }
                else if (paragraphIndex is { } index && (index < 0 || index >= chapter.Paragraphs.Count))
                    return Reply.Fail("That paragraph is not in this chapter.");

                var comment = new StubComment
                {
                    Id = store.NewId(), ChapterId = chapter.Id, ParagraphIndex = paragraphIndex, ParentCommentId = threadId,
                    UserId = caller.UserId, Text = text, CreatedAtUtc = DateTime.UtcNow,
                };
                store.Comments.Add(comment);
                if (repliedToUserId is { } repliedTo && repliedTo != caller.UserId)
                    store.AddNotification(repliedTo, NotificationType.CommentReply, chapter.Id, $"{caller.User.UserName} replied to your comment");
                if (title.AuthorUserId != caller.UserId && title.AuthorUserId != repliedToUserId)
                    store.AddNotification(title.AuthorUserId, NotificationType.NewCommentOnYourChapter, chapter.Id, $"{caller.User.UserName} commented on {title.Name}: chapter {chapter.Index}");
                return Reply.Ok(Fill(new CommentVm(), comment, title, caller, store), "Comment posted");
            }
        });

        comments.MapGet("GetCommentCounts/{chapterId:long}", (long chapterId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is null)
                    return Reply.Fail("This chapter does not exist or is not published.", StatusCodes.Status404NotFound);
                return Reply.Ok(store.Comments
                    .Where(c => c.ChapterId == chapterId && !c.IsDeleted && c.ParentCommentId == null && c.ParagraphIndex != null)
                    .GroupBy(c => c.ParagraphIndex!.Value)
                    .ToDictionary(g => g.Key, g => g.Count()));
            }
        });

        comments.MapPost("ToggleCommentLike", (ToggleCommentLikeViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.Comments.FirstOrDefault(c => c.Id == body.CommentId && !c.IsDeleted) is null)
                    return Reply.Fail("This comment is gone.", StatusCodes.Status404NotFound);
                var like = store.CommentLikes.FirstOrDefault(l => l.CommentId == body.CommentId && l.UserId == caller.UserId);
                if (like is null)
                    store.CommentLikes.Add(new StubCommentLike { CommentId = body.CommentId, UserId = caller.UserId, CreatedAt = DateTime.UtcNow });
                else
                    store.CommentLikes.Remove(like);
                return Reply.Ok(new ToggleCommentLikeResultVm
                {
                    LikeCount = store.CommentLikes.Count(l => l.CommentId == body.CommentId),
                    LikedByMe = like is null,
                });
            }
        });

        comments.MapPost("DeleteComment", (DeleteCommentViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var comment = store.Comments.FirstOrDefault(c => c.Id == body.CommentId && !c.IsDeleted);
                if (comment is null)
                    return Reply.Fail("This comment is gone.", StatusCodes.Status404NotFound);
                var title = TitleOf(store, comment.ChapterId);
                if (DeleterRole(comment, title, caller.User) is not { } role)
                    return Reply.Fail("You can only delete your own comments.", StatusCodes.Status403Forbidden);
                comment.IsDeleted = true;
                comment.DeletedByRole = role;
            }
            return Reply.Ok(new StringPayload { data = body.CommentId.ToString() }, "Comment deleted");
        });
    }

    private static T Fill<T>(T vm, StubComment comment, StubTitle title, Caller caller, StubStore store) where T : CommentVm
    {
        var writer = store.Users.FirstOrDefault(u => u.Id == comment.UserId);
        vm.Id = comment.Id;
        vm.UserId = comment.UserId;
        vm.UserName = writer?.UserName ?? "deleted user";
        vm.Text = comment.Text;
        vm.CreatedAtUtc = comment.CreatedAtUtc;
        vm.LikeCount = store.CommentLikes.Count(l => l.CommentId == comment.Id);
        vm.LikedByMe = store.CommentLikes.Any(l => l.CommentId == comment.Id && l.UserId == caller.UserId);
        vm.IsMine = comment.UserId == caller.UserId;
        vm.CanDelete = DeleterRole(comment, title, caller.User) != null;
        vm.RoleBadge = title.AuthorUserId == comment.UserId ? "Author"
            : new[] { "Admin", "Moderator", "Publisher" }.FirstOrDefault(r => writer?.Roles.Contains(r) == true) ?? "Reader";
        return vm;
    }

    /// <summary>Who the user would delete the comment as, or null when they may not.</summary>
    private static string? DeleterRole(StubComment comment, StubTitle title, StubUser user)
        => comment.UserId == user.Id ? "Writer"
            : title.AuthorUserId == user.Id ? "Author"
            : StaffRoles.FirstOrDefault(user.Roles.Contains);

    private static StubTitle TitleOf(StubStore store, long chapterId)
    {
        var chapter = store.Chapters.First(c => c.Id == chapterId);
        var edition = store.Editions.First(e => e.Id == chapter.EditionId);
        return store.Titles.First(t => t.Id == edition.TitleId);
    }
}

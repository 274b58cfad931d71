/*
 * Defines the request and response shapes for chapter comments: posting, listing threads,
 * per-paragraph counts, liking and deleting. Each operation pairs a request wrapper around a view
 * model with a response wrapper around its result. A comment is either chapter-level or anchored
 * to one paragraph through ParagraphIndex.
 */
using JalriTia.Domain.Models.BaseModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
    public class PostCommentRequestDto : BaseRequestDto<PostCommentViewModel> { }
    public class PostCommentResponseDto : BaseResponseDto<CommentVm> { }

    public class PostCommentViewModel
    {
        [Required] public long ChapterId { get; set; }
        public long? ParentCommentId { get; set; }   // null = top-level, set = a reply
        public int? ParagraphIndex { get; set; }      // non-null: an inline comment anchored to one paragraph
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so the empty default fails
        /// validation until text is set; MaxLength caps it at 2000 characters.
        /// </summary>
        [Required, MaxLength(2000)] public string Text { get; set; } = string.Empty;
    }

    public class ListCommentsRequestDto : BaseRequestDto<ListCommentsViewModel> { }
    /// <summary>
    /// Each element is a top-level comment carrying its replies, not a flat list.
    /// </summary>
    public class ListCommentsResponseDto : BaseResponseDto<List<CommentThreadVm>> { }

    public class ListCommentsViewModel
    {
        [Required] public long ChapterId { get; set; }
        public int? ParagraphIndex { get; set; }      // null = chapter-level thread; non-null = inline thread for one paragraph
    }

    // Per-paragraph comment counts for a chapter.
    public class GetCommentCountsRequestDto : BaseRequestDto<GetCommentCountsViewModel> { }
    public class GetCommentCountsResponseDto : BaseResponseDto<Dictionary<int, int>> { }

    public class GetCommentCountsViewModel
    {
        [Required] public long ChapterId { get; set; }
    }

    public class CommentVm
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public DateTime CreatedAtUtc { get; set; }
        public int LikeCount { get; set; }
        public bool LikedByMe { get; set; }
        public bool IsMine { get; set; }
        public bool CanDelete { get; set; }
        public string RoleBadge { get; set; } = "Reader";
    }

    // A parent comment plus its replies.
    public class CommentThreadVm : CommentVm
    {
        /// <summary>
        /// Replies are typed as CommentVm, not CommentThreadVm, so this shape holds one level of
        /// nesting: a reply cannot carry replies of its own.
        /// </summary>
        public List<CommentVm> Replies { get; set; } = new List<CommentVm>();
    }

    public class ToggleCommentLikeRequestDto : BaseRequestDto<ToggleCommentLikeViewModel> { }
    public class ToggleCommentLikeResponseDto : BaseResponseDto<ToggleCommentLikeResultVm> { }

    public class ToggleCommentLikeViewModel
    {
        [Required] public long CommentId { get; set; }
    }

    /// <summary>
    /// Holds the like count and the like state together, so a caller can overwrite both fields of
    /// the matching CommentVm from one result.
    /// </summary>
    public class ToggleCommentLikeResultVm
    {
        public int LikeCount { get; set; }
        public bool LikedByMe { get; set; }
    }

    public class DeleteCommentRequestDto : BaseRequestDto<DeleteCommentViewModel> { }
    public class DeleteCommentResponseDto : BaseResponseDto<StringPayload> { }

    public class DeleteCommentViewModel
    {
        [Required] public long CommentId { get; set; }
    }
}

/*
 * Records one user's like on one comment with a timestamp; CommentId pairs with the Comment
 * navigation.
 */
using System;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterCommentLike
    {
        public long Id { get; set; }
        public long CommentId { get; set; }
        public long UserId { get; set; }
        public DateTime CreatedAt { get; set; }

        // Navigation
        public ChapterComment? Comment { get; set; }
    }
}

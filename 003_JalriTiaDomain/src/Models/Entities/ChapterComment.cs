/*
 * Stores a comment on a chapter, optionally anchored to a paragraph, that can reply to another
 * comment; the class inherits BaseDbModel.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterComment : BaseDbModel
    {
        public long ChapterId { get; set; }
        /// <summary>
        /// null for audiobook — timestamp in WordList is the anchor.
        /// Set analogously to WordList[] index for text/comic chapters.
        /// </summary>
        public int? ParagraphIndex { get; set; }
        public string Text { get; set; } = string.Empty;
        /// <summary>
        /// Null for a top-level comment; for a reply it names the parent, so comments form a tree
        /// through ParentComment.
        /// </summary>
        public long? ParentCommentId { get; set; }
        // Set when a moderator deletes a comment: 'mod' or 'admin'. Null = self-deleted.
        public string? DeletedByRole { get; set; }
        public Chapter? Chapter { get; set; }
        public ChapterComment? ParentComment { get; set; }
    }
}

/*
 * Stores an image placed within a chapter's text, with its own scan status, flag reason, content
 * category and scan time.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// An embedded image inside a chapter, placed right after WordGroup[OrderIndex]
    /// is rendered. Replaces the old paragraph-block model (ChapterPage / BlockType).
    ///
    /// Insertion rules (enforced by IllustrationService + the editor UI, not SQLite):
    ///  - OrderIndex must be &gt; 0 (an image before paragraph 0 is just the detail panel's job)
    ///  - OrderIndex must be strictly less than the paragraph count (no trailing images)
    ///  - At most MinovoConfig.MaxIllustrationsPerChapter, and multiple images may share
    ///    the same OrderIndex as long as total count stays under the cap.
    /// </summary>
    public class ChapterIllustration
    {
        public long Id { get; set; }
        public long ChapterId { get; set; }
        /// <summary>
        /// Example: in a chapter with 5 paragraphs the rules above allow OrderIndex values 1 to 4,
        /// while 0 and 5 are rejected; two images may both use 2 if the total stays under the cap.
        /// </summary>
        public int OrderIndex { get; set; }
        public string ImagePath { get; set; } = string.Empty;
        /// <summary>
        /// New rows start as Pending and Unscanned, so an illustration counts as unreviewed until a
        /// scan updates both fields.
        /// </summary>
        public ChapterScanStatus ScanStatus { get; set; } = ChapterScanStatus.Pending;
        public string? ScanFlagReason { get; set; }
        public ImageContentCategory Category { get; set; } = ImageContentCategory.Unscanned;
        /// <summary>
        /// Null while no scan result has been recorded.
        /// </summary>
        public DateTime? ScannedAt { get; set; }
        public Chapter? Chapter { get; set; }
    }
}

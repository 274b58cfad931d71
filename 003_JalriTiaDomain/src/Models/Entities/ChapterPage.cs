/*
 * Stores one image page of a chapter, ordered by PageIndex, with its image path and the same scan
 * fields that ChapterIllustration uses.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterPage
    {
        public long Id { get; set; }
        public long ChapterId { get; set; }
        public int PageIndex { get; set; }
        public string ImagePath { get; set; } = string.Empty;
        /// <summary>
        /// New pages start as Pending and Unscanned with a null ScanFlagReason, so a page needs a
        /// scan or an override before it counts as reviewed.
        /// </summary>
        public ChapterScanStatus ScanStatus { get; set; } = ChapterScanStatus.Pending;
        public string? ScanFlagReason { get; set; }
        public ImageContentCategory Category { get; set; } = ImageContentCategory.Unscanned;
        /// <summary>
        /// Set by ImageScanService when the page is auto-approved (score below threshold)
        /// or when a human override is recorded. Null while ScanStatus is Pending.
        /// </summary>
        public DateTime? ScannedAt { get; set; }
        public Chapter? Chapter { get; set; }
    }
}

/*
 * Stores one chapter of an edition, ordered by Index. It carries the encrypted body and its
 * wrapped key, an optional price override, flags for free and published, and the outcome of the
 * text scan. Pages and Illustrations hold child image rows, and each of these carries its own scan
 * fields. ContentText defaults to empty, while ChapterNote, AudioPath and the scan fields are
 * nullable and start unset.
 */
using System;
using System.Collections.Generic;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class Chapter
    {
        public long Id { get; set; }
        public long EditionId { get; set; }
        public int Index { get; set; }
        public string? Title { get; set; }
        /// <summary>Client-encrypted payload (Markdown/text for text or comic, or audio bytes for audiobook).</summary>
        public string EncryptedContent { get; set; }
        /// <summary>Plaintext for the References popup simulation flow only.</summary>
        public string ContentText { get; set; } = string.Empty;
        /// <summary>
        /// Key for EncryptedContent in wrapped form; ChapterVersionHistory keeps the same pair for
        /// each snapshot, so a rollback restores both together.
        /// </summary>
        public string? WrappedContentKey { get; set; }
        /// <summary>
        /// Null means the chapter has no price of its own.
        /// </summary>
        public decimal? PriceOverride { get; set; }
        /// <summary>
        /// IsFree and IsManuallyFreedByAuthor are separate flags that both default to false, so a
        /// chapter can be free without the author having freed it.
        /// </summary>
        public bool IsFree { get; set; } = false;
        public bool IsManuallyFreedByAuthor { get; set; } = false;
        /// <summary>
        /// Optional author note shown at the top of the chapter. Plain text, ignored
        /// by the AI scan pipeline. Audiobooks store this too — see ChapterService.CreateAsync.
        /// </summary>
        public string? ChapterNote { get; set; }
        public bool IsPublished { get; set; }
        public ChapterScanStatus ScanStatus { get; set; }
        public string? ScanFlagReason { get; set; }
        /// <summary>
        /// True when Script Doctor scores the chapter ≥0.7 as AI-generated,
        /// null when score is between 0.3–0.7 (human must override),
        /// false when ≤0.3 (passes automatically).
        /// </summary>
        public bool? LikelyAiGenerated { get; set; }
        /// <summary>
        /// Nullable, so an unscanned chapter has no scan time.
        /// </summary>
        public DateTime? ScannedAt { get; set; }
        /// <summary>
        /// Relative path to the audio file (audio/txt/wav/ogg/opus/mp3) stored to disk.
        /// Only set for Audiobook-type editions. EncryptedContent is left empty when this is set.
        /// Currently unused by the dev mock player, but kept because real audio playback
        /// is on the post-MVP roadmap and re-adding a column later is painful.
        /// </summary>
        public string? AudioPath { get; set; }
        /// <summary>
        /// Both collections start as empty lists, so code can add to a new Chapter without a null
        /// check.
        /// </summary>
        public ICollection<ChapterPage> Pages { get; set; } = new List<ChapterPage>();
        public ICollection<ChapterIllustration> Illustrations { get; set; } = new List<ChapterIllustration>();
        public Edition? Edition { get; set; }
    }
}

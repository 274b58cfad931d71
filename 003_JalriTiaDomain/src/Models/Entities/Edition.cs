/*
 * Describes one edition of a title: its format, language, pricing, sample size, publish and
 * visibility flags, version, font and cover, together with its chapters. Format is the single
 * classification of the edition. ComputeLegacyFormat derives Format from the older Group and Type
 * pair, which are still stored next to it.
 */
using System;
using System.Collections.Generic;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class Edition
    {
        public long Id { get; set; }
        public long TitleId { get; set; }
        public EditionFormat Format { get; set; }
        public string ContentLanguage { get; set; } = "en";
        public BookGroup Group { get; set; }
        public BookType Type { get; set; }
        public string? VersionLabel { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Null when no single per-chapter price is set; Chapter.PriceOverride is the per-chapter
        /// counterpart.
        /// </summary>
        public decimal? UniformChapterPrice { get; set; }
        /// <summary>
        /// An int with no range check here, so nothing in this class keeps it between 0 and 100.
        /// </summary>
        public int SamplePercentage { get; set; }
        public ContentAiTag AiTag { get; set; }
        public decimal RatingAvg { get; set; }
        public bool IsPublished { get; set; }
        public bool IsHiddenFromAuthorDashboard { get; set; }
        public string MaturityRating { get; set; } = "General";
        public string? MinovoBookNumber { get; set; }
        public string CurrentVersion { get; set; } = "1.0";
        public string? RecommendedFont { get; set; }
        public string? CoverImagePath { get; set; }
        public Title? Title { get; set; }

        /// <summary>
        /// Maps the legacy (BookGroup, BookType) compound on an existing seed/snapshot row to
        /// the single EditionFormat value. Type takes precedence over Group.
        /// </summary>
        public static EditionFormat ComputeLegacyFormat(BookGroup group, BookType type)
        {
            // Type is checked before Group, so (Serialized, Comic) yields Comic and (BookSet,
            // Audiobook) yields Audiobook.
            if (type == BookType.Comic) return EditionFormat.Comic;
            if (type == BookType.Audiobook) return EditionFormat.Audiobook;
            // Only Serialized and BookSet map by group; any other group, including an unrecognised
            // value, falls through to Standalone.
            return group switch
            {
                BookGroup.Serialized => EditionFormat.Serialized,
                BookGroup.BookSet => EditionFormat.BookSet,
                _ => EditionFormat.Standalone
            };
        }

        /// <summary>
        /// Starts as an empty list, so code can add chapters to a new Edition without a null check.
        /// </summary>
        public ICollection<Chapter> Chapters { get; set; } = new List<Chapter>();
    }
}

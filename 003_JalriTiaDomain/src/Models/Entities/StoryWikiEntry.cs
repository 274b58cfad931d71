/*
 * Stores one named wiki entry of a given type for an edition. It holds an AI-generated summary
 * that defaults to empty and an optional author-edited summary. It also holds a protection flag,
 * the index of the last chapter scanned and an update time.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class StoryWikiEntry
    {
        public long Id { get; set; }
        public long EditionId { get; set; }
        public string Name { get; set; } = string.Empty;
        public StoryWikiEntryType EntryType { get; set; }
        public string AiGeneratedSummary { get; set; } = string.Empty;
        public string? AuthorEditedSummary { get; set; }
        public bool IsAuthorProtected { get; set; }
        public int LastScannedChapterIndex { get; set; }
        public DateTime UpdatedAt { get; set; }
        public Edition Edition { get; set; }
    }
}

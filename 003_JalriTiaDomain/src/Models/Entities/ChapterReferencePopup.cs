/*
 * Holds generated popup text of a given type, anchored to one paragraph index of a chapter, with
 * the time it was generated.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterReferencePopup
    {
        public long Id { get; set; }
        public long ChapterId { get; set; }
        public int ParagraphIndex { get; set; }
        public ReferencePopupType Type { get; set; }
        public string BodyText { get; set; } = string.Empty;
        public DateTime GeneratedAt { get; set; }
        public Chapter Chapter { get; set; }
    }
}

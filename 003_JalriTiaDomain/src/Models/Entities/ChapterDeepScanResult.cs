/*
 * Stores the feedback text and the optional suggestions from one deep-scan request for a chapter,
 * with the time it was requested.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterDeepScanResult
    {
        public long Id { get; set; }
        public long ChapterId { get; set; }
        public string Feedback { get; set; } = string.Empty;
        public string? Suggestions { get; set; }
        public DateTime RequestedAt { get; set; }
        public Chapter Chapter { get; set; }
    }
}

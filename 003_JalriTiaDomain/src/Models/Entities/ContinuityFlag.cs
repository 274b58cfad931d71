/*
 * Records a continuity issue raised against one chapter of an edition, with a status and a
 * creation time; ResolvedAt is nullable and starts null.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ContinuityFlag
    {
        public long Id { get; set; }
        public long EditionId { get; set; }
        public long ChapterId { get; set; }
        public string Description { get; set; } = string.Empty;
        public ContinuityFlagStatus Status { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? ResolvedAt { get; set; }
        public Edition Edition { get; set; }
        public Chapter Chapter { get; set; }
    }
}

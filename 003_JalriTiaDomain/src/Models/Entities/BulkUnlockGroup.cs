/*
 * Records one purchase that unlocked several chapters of an edition for a user at once, with the
 * chapter count, total coins spent and time.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class BulkUnlockGroup
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long EditionId { get; set; }
        public int ChapterCount { get; set; }
        public int TotalCoinsSpent { get; set; }
        public DateTime CreatedAt { get; set; }

        public User? User { get; set; }
        public Edition? Edition { get; set; }
    }
}

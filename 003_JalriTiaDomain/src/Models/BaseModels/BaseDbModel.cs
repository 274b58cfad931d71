/*
 * Abstract base for database entities. It gives each entity a long key, a soft-delete flag,
 * creator and updater ids, and creation and update timestamps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Models.BaseModels
{
    public abstract class BaseDbModel
    {
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// [Required] on these value-type properties always passes, since a bool or long can't be
        /// null; false and 0 are accepted.
        /// </summary>
        [Required]
        public bool IsDeleted { get; set; }
        [Required]
        public long CreatedByUserId { get; set; }
        [Required]
        public long UpdatedByUserId { get; set; }
        /// <summary>
        /// Both timestamps start at one fixed UTC midnight value, not the current time, and keep it
        /// until code assigns them.
        /// </summary>
        [Required]
        public DateTime DateCreated { get; set; } = new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        [Required]
        public DateTime DateUpdated { get; set; } = new DateTime(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}

using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// One reason row per violation behind a user's default flag — open/resolved is
    /// IsResolved + ResolvedAt on this same row.
    /// </summary>
    public class UserDefaultReason
    {
        public long Id { get; set; }
        public long FlagId { get; set; }
        public long UserId { get; set; }
        public DefaultReasonType ReasonType { get; set; }
        public string Detail { get; set; }
        public bool IsResolved { get; set; }
        public DateTime? ResolvedAt { get; set; }
        public long? ResolvedByUserId { get; set; }
        public DateTime CreatedAt { get; set; }

        public UserDefaultFlag Flag { get; set; }
    }
}

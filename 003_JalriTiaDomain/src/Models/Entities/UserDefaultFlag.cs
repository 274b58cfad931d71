using System;
using System.Collections.Generic;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// A user's default flag state. The reasons behind it are held in Reasons.
    /// </summary>
    public class UserDefaultFlag
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public bool IsActive { get; set; }
        public DefaultFlagResponseType ResponseType { get; set; }
        public DateTime? BlockedUntil { get; set; }

        /// <summary>When the flag was raised.</summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>When the flag was cleared.</summary>
        public DateTime? ResolvedAt { get; set; }

        /// <summary>The user who cleared the flag.</summary>
        public long? ResolvedByUserId { get; set; }

        public User User { get; set; }
        public ICollection<UserDefaultReason> Reasons { get; set; } = new List<UserDefaultReason>();
    }
}

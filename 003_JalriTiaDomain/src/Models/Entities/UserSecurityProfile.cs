using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// A user's security risk state, one row per user.
    /// </summary>
    public class UserSecurityProfile
    {
        public long Id { get; set; }
        public long UserId { get; set; }

        public SecurityRiskLevel RiskLevel { get; set; }

        /// <summary>Count of recorded security incidents.</summary>
        public int IncidentCount { get; set; }

        public DateTime? LastIncidentAt { get; set; }
        public DateTime UpdatedAt { get; set; }

        public User User { get; set; }
    }
}

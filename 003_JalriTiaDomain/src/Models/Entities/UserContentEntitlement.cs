using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// Grants a user explicit access to a specific edition. AcquiredVia records how access was obtained.
    /// </summary>
    public class UserContentEntitlement
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long EditionId { get; set; }

        /// <summary>Optional chapter scope of the grant.</summary>
        public long? ChapterId { get; set; }

        /// <summary>Optional version range of the grant, e.g. "1.0-1.6".</summary>
        public string VersionRange { get; set; }

        public EntitlementSource AcquiredVia { get; set; }
        public DateTime AcquiredAt { get; set; }

        /// <summary>The bulk unlock group this grant belongs to, if any.</summary>
        public long? BulkUnlockGroupId { get; set; }

        public User User { get; set; }
        public Edition Edition { get; set; }
        public Chapter Chapter { get; set; }
        public BulkUnlockGroup BulkUnlockGroup { get; set; }
    }
}

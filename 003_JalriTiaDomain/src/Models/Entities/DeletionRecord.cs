/*
 * Stores a tombstone row keyed by an email hash, recording the deletion mode, whether the user had
 * a default and when the deletion happened.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable

    /// <summary>
    /// Permanent tombstone written on deletion. Survives the atomic wipe so ID/email recycling
    /// and abuse patterns can be identified even after all personal data is gone.
    ///
    /// Recycling rules enforced at registration (UserService):
    ///   Anonymise + 'a' → ID permanently dead. Email exempt (gmail immediately reusable).
    ///   Anonymise + 'b' or 'c' → ID immediately available. If HadDefault → email Suspended (12 months).
    ///   FullyRemove + no default → both fully available.
    ///   FullyRemove + had default → email Suspended (12 months, all deletion modes).
    /// Kept as standalone table — not FK'd to User since the user row is deleted.
    /// </summary>
    public class DeletionRecord
    {
        public long Id { get; set; }

        /// <summary>Hash of email — used for lookup (RecycleBlocked check). Original PII is never stored.</summary>
        public string? UserHash { get; set; }

        /// <summary>
        /// Mode and HadDefault together select the recycling rule listed above.
        /// </summary>
        public DeletionMode Mode { get; set; }
        /// <summary>
        /// Example: FullyRemove with this set to true suspends the email for 12 months, while
        /// Anonymise with 'a' exempts the email whatever this holds.
        /// </summary>
        public bool HadDefault { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

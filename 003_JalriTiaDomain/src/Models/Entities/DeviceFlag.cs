/*
 * Stores a flag on one hashed device identity, with an active switch, the response the owner sees,
 * a creation time and resolution fields, and it owns a list of DeviceFlagReason rows.
 */
using System;
using System.Collections.Generic;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// An admin-created flag on a device identity (by IP subnet, cookie hash, or device fingerprint).
    /// IsActive is false once an admin removes it; the row is kept for audit.
    /// Populated initially by BackgroundSyncService deepCheckDuplicateUsernamesAsync and ipRateAlertAsync,
    /// and manually by admins from the Flagged Devices section.
    /// </summary>
    public class DeviceFlag
    {
        public long Id { get; set; }

        /// <summary>
        /// HMAC hash of DeviceFingerprintConfig.HashSecret + the "id:" fingerprint.
        /// Raw fingerprint is never stored.
        /// </summary>
        public string DeviceIdentifierHash { get; set; } = string.Empty;

        public bool IsActive { get; set; }

        /// <summary>What the device owner sees in the UI.</summary>
        public DeviceFlagResponseType ResponseType { get; set; }

        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// ResolvedAt and ResolvedByUserId are null while the flag is open and are filled when it
        /// is resolved.
        /// </summary>
        public DateTime? ResolvedAt { get; set; }

        public long? ResolvedByUserId { get; set; }

        /// <summary>
        /// Starts as an empty list; each reason repeats the flag's hash so that lookups by hash
        /// need no join.
        /// </summary>
        public ICollection<DeviceFlagReason> Reasons { get; set; } = new List<DeviceFlagReason>();
    }
}

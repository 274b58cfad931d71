/*
 * Holds one reason behind a DeviceFlag. The reason is resolved on its own through IsResolved,
 * ResolvedAt and ResolvedByUserId, so one flag can have some reasons cleared and others still
 * open.
 */
using System;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// An individual reason linked to a DeviceFlag.
    /// </summary>
    public class DeviceFlagReason
    {
        public long Id { get; set; }
        /// <summary>
        /// Foreign key to the owning flag; it pairs with the Flag navigation.
        /// </summary>
        public long DeviceFlagId { get; set; }

        /// <summary>HMAC hash — mirrors the parent flag's hash for efficient lookup.</summary>
        public string DeviceIdentifierHash { get; set; } = string.Empty;

        public DeviceFlagReasonType ReasonType { get; set; }

        /// <summary>For LinkedToReportedUser and SameUsername: the user linked with this device.</summary>
        public long? LinkedUserId { get; set; }

        /// <summary>For SameUsername: description e.g. "two accounts on device" or "three accounts on device (across three subnets)".</summary>
        public string? Detail { get; set; }

        /// <summary>
        /// Separate from DeviceFlag.IsActive, so resolving every reason does not by itself
        /// deactivate the flag.
        /// </summary>
        public bool IsResolved { get; set; }

        public DateTime? ResolvedAt { get; set; }

        public long? ResolvedByUserId { get; set; }

        public DateTime CreatedAt { get; set; }

        public DeviceFlag? Flag { get; set; }
        public User? LinkedUser { get; set; }
    }
}

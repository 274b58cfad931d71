/*
 * Links a hashed device identifier to one user with first and last seen times; several users on
 * one device show up as separate rows with the same hash.
 */
using System;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// Tracks which user accounts have been seen using the same device fingerprint.
    /// Populated from AuthService login/register and BackgroundSyncService deepCheckDuplicateUsernamesAsync.
    /// The raw fingerprint is never stored — only a hash.
    /// </summary>
    public class DeviceAccountLink
    {
        public long Id { get; set; }
        public string DeviceIdentifierHash { get; set; } = string.Empty;
        public long UserId { get; set; }
        public DateTime FirstSeen { get; set; }
        /// <summary>
        /// Updated on later sightings, while FirstSeen keeps the first; both are non-nullable, so a
        /// row always has both set.
        /// </summary>
        public DateTime LastSeen { get; set; }

        public User? User { get; set; }
    }
}

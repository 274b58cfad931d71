/*
 * Logs one contact between an admin and an author: the method, the notes and when contact
 * happened. A check-in is revoked in place by filling RevokedAt, RevokedByUserId and RevokeReason,
 * which all start null.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class AssistedPublishingCheckIn
    {
        public long Id { get; set; }
        public long AuthorUserId { get; set; }
        public long AdminUserId { get; set; }
        public AssistedPublishingContactMethod ContactMethod { get; set; }
        public string Notes { get; set; } = string.Empty;
        public DateTime ContactedAt { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? RevokedAt { get; set; }
        public long? RevokedByUserId { get; set; }
        public string? RevokeReason { get; set; }
    }
}

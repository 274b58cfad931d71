/*
 * Stores a user's password lock on an edition or a chapter; both ids are nullable, and only a
 * password hash is kept.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ContentLock
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long? EditionId { get; set; }
        public long? ChapterId { get; set; }
        public string HashedPassword { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}

/*
 * Stores a numbered snapshot of a chapter's encrypted content together with the key that decrypts
 * it and the time the snapshot was taken.
 */
using System;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ChapterVersionHistory
    {
        public long Id { get; set; }
        public long ChapterId { get; set; }
        /// <summary>
        /// Numbers the snapshots within one chapter; ChapterId together with Version identifies a
        /// snapshot.
        /// </summary>
        public int Version { get; set; }
        public string EncryptedContentSnapshot { get; set; } = string.Empty;
        // Wrapped key is stored alongside the snapshot so rollback is self-contained
        public string WrappedContentKey { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public Chapter Chapter { get; set; }
    }
}

using JalriTia.Domain.Dtos.ContentDtos;
namespace JalriTia.Client.Content
{
    /// <summary>
    /// Outcome of fetching a chapter. Distinguishes a normal unlocked chapter from
    /// a locked one (so the UI can show an "Unlock" call-to-action instead of an
    /// error) and a plain failure.
    /// </summary>
    public class ChapterReadResult
    {
        /// <summary>Whether content (or a locked-but-known state) was retrieved.</summary>
        public bool Success { get; set; }

        /// <summary>True when the chapter is locked and the reader has no access.</summary>
        public bool IsLocked { get; set; }

        /// <summary>Price to unlock, when locked.</summary>
        public decimal? PriceToUnlock { get; set; }

        /// <summary>Server or network error detail when <see cref="Success"/> is false.</summary>
        public string? ErrorMessage { get; set; }

        /// <summary>The chapter content, populated only when <see cref="Success"/> is true.</summary>
        public ChapterContentVm? Content { get; set; }

        /// <summary>
        /// True when this content was read from the on-device vault rather than
        /// fetched from the server — lets the UI show an offline indicator and
        /// confirms which path actually ran.
        /// </summary>
        public bool ServedFromOfflineCache { get; set; }
    }

    /// <summary>
    /// Outcome of fetching one comic page's image bytes. Mirrors
    /// <see cref="ChapterReadResult"/>'s locked-not-error shape.
    /// </summary>
    public class ComicPageReadResult
    {
        /// <summary>Whether the page's bytes were retrieved.</summary>
        public bool Success { get; set; }

        /// <summary>True when the reader has no access to this page.</summary>
        public bool IsLocked { get; set; }

        /// <summary>Server or network error detail when <see cref="Success"/> is false.</summary>
        public string? ErrorMessage { get; set; }

        /// <summary>Raw page image bytes, populated only when <see cref="Success"/> is true.</summary>
        public byte[]? ImageBytes { get; set; }

        /// <summary>
        /// True when these bytes came from the on-device vault rather than a live
        /// server fetch — same meaning as
        /// <see cref="ChapterReadResult.ServedFromOfflineCache"/>.
        /// </summary>
        public bool ServedFromOfflineCache { get; set; }
    }

    /// <summary>
    /// Outcome of resolving an audiobook chapter for playback. Mirrors
    /// <see cref="ChapterReadResult"/>'s locked-not-error shape.
    /// </summary>
    public class AudioReadResult
    {
        /// <summary>Whether playback can proceed (streamable, or cached bytes present).</summary>
        public bool Success { get; set; }

        /// <summary>True when the reader has no access to this chapter's audio.</summary>
        public bool IsLocked { get; set; }

        /// <summary>Server or network error detail when <see cref="Success"/> is false.</summary>
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// URL the media element should stream, populated only on the network
        /// path. Null for the offline path — <see cref="AudioBytes"/> is the
        /// source instead.
        /// </summary>
        public string? StreamUrl { get; set; }

        /// <summary>
        /// Decrypted audio bytes from the on-device vault (offline path only).
        /// Populated alongside <see cref="ServedFromOfflineCache"/>.
        /// </summary>
        public byte[]? AudioBytes { get; set; }

        /// <summary>MIME type of the cached audio — the player's `type` hint.</summary>
        public string? MimeType { get; set; }

        /// <summary>
        /// True when this audio came from the on-device vault rather than a
        /// stream URL — same meaning as <see cref="ChapterReadResult.ServedFromOfflineCache"/>.
        /// </summary>
        public bool ServedFromOfflineCache { get; set; }
    }

    /// <summary>
    /// One decrypted comic page held in the client vault.
    /// </summary>
    public class VaultComicPage
    {
        /// <summary>0-based position within the chapter, in reading order.</summary>
        public int PageIndex { get; set; }

        /// <summary>Raw page image bytes — what <see cref="ComicPageReadResult.ImageBytes"/> hands back verbatim.</summary>
        public byte[] ImageBytes { get; set; } = Array.Empty<byte>();

        /// <summary>MIME type of the page image.</summary>
        public string MimeType { get; set; } = string.Empty;
    }

    /// <summary>
    /// One decrypted audiobook blob held in the client vault — the whole chapter
    /// audio.
    /// </summary>
    public class VaultAudio
    {
        /// <summary>Decrypted audio bytes — what <see cref="AudioReadResult.AudioBytes"/> hands back verbatim.</summary>
        public byte[] AudioBytes { get; set; } = Array.Empty<byte>();

        /// <summary>MIME type of the audio.</summary>
        public string MimeType { get; set; } = string.Empty;
    }
}

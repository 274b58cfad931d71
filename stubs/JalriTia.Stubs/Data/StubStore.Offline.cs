/*
 * Part of the backend API stand-in: the offline packages issued to readers, and the media
 * bytes a chapter is served and packaged with: its comic page
 * images and its audio, or PlaceholderMedia where the seed has none.
 */
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubOfflinePackage> OfflinePackages { get; set; } = [];

    /// <summary>An unexpired, unrevoked package of this chapter issued to the user.</summary>
    public bool HasActiveOfflinePackage(long userId, long chapterId)
        => OfflinePackages.Any(p => p.UserId == userId && p.ChapterId == chapterId && p.RevokedAt == null && p.ExpiresAt > DateTime.UtcNow);

    public static (byte[] Bytes, string MimeType) PageImage(StubChapter chapter, StubComicPage page)
        => (page.Bytes ?? PlaceholderMedia.Png(480, 720, chapter.Id * 31 + page.PageIndex), page.Bytes is null ? PlaceholderMedia.PngMimeType : page.MimeType);

    public static (byte[] Bytes, string MimeType) Audio(StubChapter chapter)
        => chapter.AudioBytes is { } bytes
            ? (bytes, chapter.AudioMimeType ?? "audio/mpeg")
            : (PlaceholderMedia.SilentWav(chapter.AudioSeconds), PlaceholderMedia.WavMimeType);
}

public class StubOfflinePackage
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long SessionId { get; set; }
    public long ChapterId { get; set; }
    public OfflinePackageTier Tier { get; set; }
    public DateTime IssuedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public DateTime? RevokedAt { get; set; }
}

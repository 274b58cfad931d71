using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Client.Content;

public interface IChapterReadingService
{
    /// <summary>
    /// Fetches the decrypted chapter, working online or from the offline cache.
    /// Returns null if neither path is available.
    /// </summary>
    Task<ChapterReadResult?> GetChapterAsync(long chapterId, bool allowOfflineCache = true);

    /// <summary>
    /// Explicitly stores the chapter for offline reading. Returns the offline expiry on success,
    /// or null if the chapter could not be fetched and cached.
    /// </summary>
    Task<DateTime?> DownloadForOfflineAsync(long chapterId);

    Task<ComicPageReadResult?> GetComicPageAsync(long chapterId, int pageIndex, bool allowOfflineCache = true);

    Task<DateTime?> DownloadComicForOfflineAsync(long chapterId);

    Task<AudioReadResult?> GetAudioAsync(long chapterId, bool allowOfflineCache = true);

    Task<DateTime?> DownloadAudioForOfflineAsync(long chapterId);

    /// <summary>
    /// Lists the chapters of an edition that the user can pre-download for offline reading.
    /// </summary>
    Task<List<DownloadableChapterVm>> GetDownloadableChaptersAsync(long editionId);

    /// <summary>
    /// Fetches every chapter of an edition and caches it for offline reading, reporting
    /// (done, total) to <paramref name="progress"/>. Returns (succeeded, failed).
    /// </summary>
    Task<(int Succeeded, int Failed)> DownloadWholeBookForOfflineAsync(long editionId, EditionFormat format, IProgress<(int Done, int Total)>? progress = null);
}

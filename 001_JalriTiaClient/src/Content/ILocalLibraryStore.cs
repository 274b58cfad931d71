/*
 * Contract for LocalLibraryEntry records keyed by chapter id. It lists, fetches and upserts
 * entries, records page or scroll progress, marks an entry downloaded with an optional expiry, and
 * clears every download flag.
 */
using JalriTia.Client.Models;

namespace JalriTia.Client.Content;

public interface ILocalLibraryStore
{
    Task<IReadOnlyList<LocalLibraryEntry>> GetAllAsync();

    Task<LocalLibraryEntry?> GetAsync(long chapterId);

    Task UpsertAsync(LocalLibraryEntry entry);

    Task UpdateReadingProgressAsync(long chapterId, int pageIndex, int pageCount);

    Task UpdateScrollProgressAsync(long chapterId, double scrollProgressFraction);

    Task MarkDownloadedAsync(long chapterId, DateTime? offlineExpiresAtUtc);

    Task ClearAllDownloadFlagsAsync();
}

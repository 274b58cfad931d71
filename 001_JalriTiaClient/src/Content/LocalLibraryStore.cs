/*
 * Keeps a per-device list of chapter entries in one JSON file. The file is read once into an
 * in-memory cache and rewritten whole after every change. A single-slot semaphore serializes every
 * public method, because they all share the cached list and the file. Entries are keyed by
 * ChapterId: UpsertAsync adds or replaces one, while the progress and download updates only change
 * an existing entry and do nothing for an unknown chapter.
 */
using System.Text.Json;
using JalriTia.Client.Models;
using Serilog;

namespace JalriTia.Client.Content;

/// <summary>
/// A small JSON index listing which chapters this device has opened (and which of them still
/// have an offline copy), plus each chapter's last-read page/scroll position. Deliberately a
/// plain JSON file — the chapter ciphertexts themselves are the sensitive thing and live
/// encrypted in <see cref="LocalContentVaultService"/>, not here.
/// </summary>
public class LocalLibraryStore : ILocalLibraryStore
{
    private readonly string _indexPath;
    /// <summary>
    /// Held around each load-modify-save sequence so concurrent updates cannot interleave and lose
    /// each other's changes.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);
    /// <summary>
    /// Null until the first load. Once set, the file is never reread, so changes written to it from
    /// elsewhere are not seen.
    /// </summary>
    private List<LocalLibraryEntry>? _cache;

    public LocalLibraryStore(string rootPath)
    {
        // Creating the folder up front lets the first save write the index without a
        // missing-directory error.
        Directory.CreateDirectory(rootPath);
        _indexPath = Path.Combine(rootPath, "library-index.json");
    }

    public async Task<IReadOnlyList<LocalLibraryEntry>> GetAllAsync()
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            // Returns a new list ordered newest touch first, so callers cannot reorder the cache;
            // the entries themselves are the cached objects.
            return entries.OrderByDescending(e => e.LastTouchedAtUtc).ToList();
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task<LocalLibraryEntry?> GetAsync(long chapterId)
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            // Returns the cached instance itself, or null when the chapter was never added.
            return entries.FirstOrDefault(e => e.ChapterId == chapterId);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task UpsertAsync(LocalLibraryEntry entry)
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            var index = entries.FindIndex(e => e.ChapterId == entry.ChapterId);
            // An unset timestamp is stamped with now; the caller's object is changed in place and
            // stored as is.
            if (entry.LastTouchedAtUtc == default)
                entry.LastTouchedAtUtc = DateTime.UtcNow;
            // Replaces the whole entry, so fields the caller left at their defaults overwrite
            // stored progress.
            if (index >= 0)
                entries[index] = entry;
            else
                entries.Add(entry);

            await SaveAsync(entries);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task UpdateReadingProgressAsync(long chapterId, int pageIndex, int pageCount)
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            var entry = entries.FirstOrDefault(e => e.ChapterId == chapterId);
            // Progress for a chapter with no entry is dropped; UpsertAsync has to add the entry
            // first. The same holds for the scroll and download updates.
            if (entry is null)
                return;

            entry.LastReadPageIndex = pageIndex;
            entry.LastReadPageCount = pageCount;
            entry.LastTouchedAtUtc = DateTime.UtcNow;
            await SaveAsync(entries);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task UpdateScrollProgressAsync(long chapterId, double scrollProgressFraction)
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            var entry = entries.FirstOrDefault(e => e.ChapterId == chapterId);
            if (entry is null)
                return;

            // Clamped to 0..1; for example, 1.3 becomes 1 and -0.2 becomes 0.
            entry.ScrollProgressFraction = Math.Clamp(scrollProgressFraction, 0, 1);
            entry.LastTouchedAtUtc = DateTime.UtcNow;
            await SaveAsync(entries);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task MarkDownloadedAsync(long chapterId, DateTime? offlineExpiresAtUtc)
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            var entry = entries.FirstOrDefault(e => e.ChapterId == chapterId);
            if (entry is null)
                return;

            entry.IsDownloadedOffline = true;
            entry.OfflineExpiresAtUtc = offlineExpiresAtUtc;
            entry.LastTouchedAtUtc = DateTime.UtcNow;
            await SaveAsync(entries);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task ClearAllDownloadFlagsAsync()
    {
        await _lock.WaitAsync();
        try
        {
            var entries = await LoadAsync();
            // LastTouchedAtUtc is left alone, so the GetAllAsync order does not change.
            foreach (var entry in entries)
            {
                entry.IsDownloadedOffline = false;
                entry.OfflineExpiresAtUtc = null;
            }

            await SaveAsync(entries);
        }
        finally
        {
            _lock.Release();
        }
    }

    private async Task<List<LocalLibraryEntry>> LoadAsync()
    {
        // Later calls return the same list, so changes made to it by the caller are exactly what
        // SaveAsync writes.
        if (_cache is not null)
            return _cache;

        try
        {
            if (!File.Exists(_indexPath))
            {
                _cache = [];
                return _cache;
            }

            var json = await File.ReadAllTextAsync(_indexPath);
            _cache = JsonSerializer.Deserialize<List<LocalLibraryEntry>>(json) ?? [];
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Read failures are rethrown with the cache still null, so the next call tries the
            // file again.
            Log.Error(ex, "LocalLibraryStore.LoadAsync could not read the library index");
            throw;
        }
        catch (Exception ex)
        {
            // Unparseable JSON resets to an empty index, which the next save then writes over the
            // file.
            Log.Error(ex, "LocalLibraryStore.LoadAsync failed, starting from an empty library index");
            _cache = [];
        }

        return _cache;
    }

    private async Task SaveAsync(List<LocalLibraryEntry> entries)
    {
        try
        {
            // The cache is updated before writing and write errors are only logged, so memory
            // keeps the change even when the file does not.
            _cache = entries;
            var json = JsonSerializer.Serialize(entries);
            await File.WriteAllTextAsync(_indexPath, json);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LocalLibraryStore.SaveAsync failed");
        }
    }
}

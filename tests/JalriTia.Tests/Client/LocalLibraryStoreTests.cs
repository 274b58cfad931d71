/*
 * Tests LocalLibraryStore, which keeps one library entry per chapter in an index file under a root
 * folder. Each test uses a fresh temporary root, and a second store opened over the same root
 * shows what was persisted.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;

namespace JalriTia.Tests.Client;

public sealed class LocalLibraryStoreTests : IDisposable
{
    private readonly DirectoryInfo _root = Directory.CreateTempSubdirectory("library-test-");

    public void Dispose() => _root.Delete(recursive: true);

    private static LocalLibraryEntry Entry(long chapterId, string chapterTitle) =>
        new() { ChapterId = chapterId, TitleSlug = "book", ChapterTitle = chapterTitle };

    [Fact]
    public async Task EntriesPersistOnePerChapterWithTheLatestTouchedFirst()
    {
        var store = new LocalLibraryStore(_root.FullName);
        await store.UpsertAsync(Entry(1, "old title"));
        await store.UpsertAsync(Entry(2, "two"));
        // Upserting chapter 1 again replaces its entry rather than adding a second one.
        await store.UpsertAsync(Entry(1, "one"));
        await store.UpdateReadingProgressAsync(1, 2, 5);

        // A new store over the same root reads what the first one wrote; chapter 1, touched last,
        // comes first.
        var all = await new LocalLibraryStore(_root.FullName).GetAllAsync();

        Assert.Equal([(1L, "one"), (2L, "two")], all.Select(e => (e.ChapterId, e.ChapterTitle)));
        // Reading progress of 2 with 5 is asserted to give a fraction of 0.5.
        Assert.Equal(0.5, all[0].ReadProgressFraction);
    }

    [Fact]
    public async Task ScrollProgressIsClampedAndTakesPrecedence()
    {
        var store = new LocalLibraryStore(_root.FullName);
        await store.UpsertAsync(Entry(1, "one"));
        await store.UpdateReadingProgressAsync(1, 1, 5);
        // A scroll fraction of 1.7 is stored as 1.0 and overrides the earlier page-based progress.
        await store.UpdateScrollProgressAsync(1, 1.7);

        Assert.Equal(1.0, (await store.GetAsync(1))!.ReadProgressFraction);
    }

    [Fact]
    public async Task DownloadFlagsAreSetPerChapterAndClearedTogether()
    {
        var store = new LocalLibraryStore(_root.FullName);
        await store.UpsertAsync(Entry(1, "one"));
        var expires = DateTime.UtcNow.AddDays(3);
        await store.MarkDownloadedAsync(1, expires);
        // Chapter 9 has no entry, so marking it downloaded creates none.
        await store.MarkDownloadedAsync(9, expires);

        Assert.Equal((true, expires), ((await store.GetAsync(1))!.IsDownloadedOffline, (await store.GetAsync(1))!.OfflineExpiresAtUtc));
        Assert.Null(await store.GetAsync(9));

        // Clears both the downloaded flag and the expiry on every entry, and a new store over the
        // same root sees the cleared state.
        await store.ClearAllDownloadFlagsAsync();
        var entry = (await new LocalLibraryStore(_root.FullName).GetAsync(1))!;
        Assert.Equal((false, (DateTime?)null), (entry.IsDownloadedOffline, entry.OfflineExpiresAtUtc));
    }

    [Fact]
    public async Task ACorruptIndexStartsAnEmptyLibrary()
    {
        // Writes unparseable JSON to the index file the store reads; the store then starts empty
        // instead of throwing.
        await File.WriteAllTextAsync(Path.Combine(_root.FullName, "library-index.json"), "{not json", TestContext.Current.CancellationToken);

        Assert.Empty(await new LocalLibraryStore(_root.FullName).GetAllAsync());
    }
}

/*
 * Tests the library view model against a real local library store and content vault, with the
 * server side taken from the reader harness's stub store. Each test seeds reading progress
 * locally, on the server or in both places. It then builds the view model through NewLibrary, runs
 * InitializeAsync or a command, and checks the merged shelf, the wishlist, navigation visits and
 * the stored entries. The store and the vault share one temporary folder, which is deleted
 * recursively when xUnit disposes the test class instance.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;
using JalriTia.Stubs;
using JalriTia.Tests.Reader;

namespace JalriTia.Tests.Library;

/// <summary>The library shelf and restoring purchases into it.</summary>
public sealed class LibraryTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own folder and never
    /// sees another test's entries or vault files.
    /// </summary>
    private readonly DirectoryInfo _root = Directory.CreateTempSubdirectory("library-shelf-test-");
    private readonly LocalLibraryStore _library;
    private readonly LocalContentVaultService _vault;

    public LibraryTests()
    {
        _library = new LocalLibraryStore(_root.FullName);
        // The vault is keyed by FixedVaultKey, a constant 32-byte array, so no device key has to
        // be created for these tests.
        _vault = new LocalContentVaultService(new FixedVaultKey(), _root.FullName);
    }

    public void Dispose() => _root.Delete(recursive: true);

    private LibraryViewModel NewLibrary(ReaderHarness reader) => new(_library, _vault, reader.Stubs.Api, reader.Device.Auth, reader.Navigation);

    /// <summary>
    /// Takes the store's Gate lock before adding a row, as the tests do whenever they change stub
    /// collections.
    /// </summary>
    private static void ReadOnServer(ReaderHarness reader, long chapterId, DateTime at, double scrolled)
    {
        lock (reader.Store.Gate)
            reader.Store.ReadingProgress.Add(new StubReadingProgress { UserId = reader.UserId, ChapterId = chapterId, ScrollProgressFraction = scrolled, LastTouchedAtUtc = at });
    }

    /// <summary>
    /// Every entry belongs to the same title, and only the chapter, edition and time vary. Callers
    /// can set more fields, such as scroll progress, on the returned object before upserting it.
    /// </summary>
    private static LocalLibraryEntry LocalEntry(long chapterId, long editionId, DateTime at) => new()
    {
        ChapterId = chapterId, TitleId = 1, EditionId = editionId, TitleSlug = "the-salt-road", TitleName = "The Salt Road",
        ChapterTitle = $"Chapter {chapterId}", LastTouchedAtUtc = at,
    };

    [Fact]
    public async Task TheShelfShowsTheLatestChapterOfEachEditionReadHereOrElsewhereAndTheWishlist()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        var now = DateTime.UtcNow;
        // Chapter 1001 was read on this device three days ago. Chapters 1003 and 1045 were read on
        // the server two days and one day ago.
        await _library.UpsertAsync(LocalEntry(1001, 101, now.AddDays(-3)));
        ReadOnServer(reader, 1003, now.AddDays(-2), 0.4);
        ReadOnServer(reader, 1045, now.AddDays(-1), 0.9);
        lock (reader.Store.Gate)
            reader.Store.WishlistItems.Add(new StubWishlistItem { UserId = reader.UserId, TitleId = 5, CreatedAt = now });
        var library = NewLibrary(reader);

        await library.InitializeAsync();

        // The expected shelf is newest first, 1045 (one day ago) before 1003 (two days ago), with
        // format and progress taken from the server rows. Chapter 1001 is absent because a later
        // read of its edition replaces it.
        Assert.Equal([(1045L, "Comic", 0.9), (1003L, "Serialized", 0.4)], library.Entries.Select(e => (e.ChapterId, e.EditionFormat, e.ReadProgressFraction)));
        Assert.Equal(["the-ninth-lantern"], library.Wishlist.Select(t => t.Slug));
        // Opening the comic entry goes to the comic reader with edition 119. The test never set
        // that id, so it comes from the server's record of chapter 1045.
        await library.OpenEntryCommand.ExecuteAsync(library.Entries[0]);
        Assert.Equal(("comicreader", 1045L, 119L), (reader.Navigation.Visits[^1].Route, reader.Navigation.Visits[^1].Parameters!["chapterId"], reader.Navigation.Visits[^1].Parameters!["editionId"]));
        // Removal has to clear both the view model's list and the wishlist rows in the stub store.
        await library.RemoveFromWishlistCommand.ExecuteAsync(library.Wishlist[0]);
        Assert.Empty(library.Wishlist);
        Assert.Empty(reader.Store.WishlistItems);
    }

    [Fact]
    public async Task AnOlderServerRowDoesNotReplaceWhatThisDeviceReadLater()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        // The local row is touched now at 0.8 progress, and the server row for the same chapter is
        // a day older at 0.1. The merge must keep the newer local fraction.
        var local = LocalEntry(1003, 101, DateTime.UtcNow);
        local.ScrollProgressFraction = 0.8;
        await _library.UpsertAsync(local);
        ReadOnServer(reader, 1003, DateTime.UtcNow.AddDays(-1), 0.1);
        var library = NewLibrary(reader);

        await library.InitializeAsync();

        Assert.Equal(0.8, Assert.Single(library.Entries).ReadProgressFraction);
    }

    [Fact]
    public async Task RemovingADownloadDeletesTheOfflineCopyAndItsBadge()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        // The vault copy, the library entry and the downloaded flag all exist before the view
        // model loads, so the badge starts out true.
        await _vault.SaveEncryptedAsync(1003, "00", "00", DateTime.UtcNow.AddDays(7));
        await _library.UpsertAsync(LocalEntry(1003, 101, DateTime.UtcNow));
        await _library.MarkDownloadedAsync(1003, DateTime.UtcNow.AddDays(7));
        var library = NewLibrary(reader);
        await library.InitializeAsync();
        Assert.True(library.Entries[0].IsDownloadedOffline);

        // Removing the download has to clear three places: the vault file, the in-memory entry and
        // the stored entry.
        await library.RemoveDownloadCommand.ExecuteAsync(library.Entries[0]);

        Assert.False(await _vault.IsCachedAsync(1003));
        Assert.False(library.Entries[0].IsDownloadedOffline);
        Assert.False((await _library.GetAsync(1003))!.IsDownloadedOffline);
    }

    [Fact]
    public async Task RestoringPurchasesAddsEachOwnedEditionMissingHereOnce()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        var library = NewLibrary(reader);

        // Restore runs with an empty local library. The expected result is one entry per owned
        // edition: chapter 1001 for edition 101 and chapter 1007 for edition 103.
        await library.RestorePurchasesCommand.ExecuteAsync(null);

        Assert.Equal("Restored 2 books to your Library.", library.RestoreStatusMessage);
        Assert.Equal([(101L, 1001L), (103L, 1007L)], (await _library.GetAllAsync()).Select(e => (e.EditionId, e.ChapterId)).OrderBy(e => e.EditionId));
        // A second run finds every owned edition already present and adds nothing, which shows in
        // the different status message.
        await library.RestorePurchasesCommand.ExecuteAsync(null);
        Assert.Equal("Everything you own is already in your Library.", library.RestoreStatusMessage);
    }

    private sealed class FixedVaultKey : IDeviceVaultKeyProvider
    {
        public Task<byte[]> GetOrCreateKeyAsync() => Task.FromResult(new byte[32]);
    }
}

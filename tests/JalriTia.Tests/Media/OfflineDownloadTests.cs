/*
 * Tests offline copies. A comic issue downloaded in the reader is reopened from the vault after
 * the stub server is disposed. A book chapter is saved as text with an expiry about thirty days
 * out. A whole edition is downloaded once and its saved chapters are skipped the next time. A
 * locked chapter gets no package, and a session with no registered device key is refused one. Each
 * test signs in a ReadingDevice, whose in-memory keys let the vault and the content-key unwrapping
 * run.
 */
using Xunit;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Models.Entities;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Media;

/// <summary>
/// Download for offline use and read offline: packages the stand-in issues, wrapped to
/// the device's key, are opened by the client's own vault and codec.
/// </summary>
public class OfflineDownloadTests
{
    /// <summary>
    /// ChapterId can be preset for tests that run a command without applying a route query.
    /// </summary>
    private static ComicReaderViewModel ComicReader(ReadingDevice app, long chapterId = 0)
        => new(app.Reading, app.Wallet, new ReadingDevice.NoScreenProtection(), app.Library, app.Navigation) { ChapterId = chapterId };

    [Fact]
    public async Task AComicIssueDownloadedInTheReaderReopensFromTheVaultWithTheServerGone()
    {
        // The stubs are not in an await using, because this test disposes them itself midway to
        // take the server away.
        var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        var online = ComicReader(app);
        online.ApplyQueryAttributes(ReadingDevice.ChapterQuery(1045, 16, 119, 1, "Comic"));
        await ReadingDevice.SettledAsync(online);
        await online.DownloadOfflineCommand.ExecuteAsync(null);
        Assert.Null(online.ErrorMessage);
        var firstPage = online.CurrentPageImageBytes;
        // With the server gone, the reopen below can only succeed from the vault and the local
        // library.
        await stubs.DisposeAsync();

        var offline = ComicReader(app);
        offline.ApplyQueryAttributes(ReadingDevice.ChapterQuery(1045, 16, 119, 1, "Comic"));
        await ReadingDevice.SettledAsync(offline);

        Assert.Equal(("Issue 1: Storm Warning", 1046L, 6), (offline.ChapterTitle, offline.NextChapterId, offline.PageCount));
        Assert.True(offline.IsDownloadedOffline);
        // The first page read offline matches the online one byte for byte, and paging to page 1
        // also decodes from the package without a load failure.
        Assert.Equal(firstPage, offline.CurrentPageImageBytes);
        await offline.NextPageCommand.ExecuteAsync(null);
        Assert.Equal((1, false), (offline.PageIndex, offline.PageLoadFailed));
    }

    [Fact]
    public async Task AnOwnedBookChapterIsKeptAsTextForAMonth()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

        // The expiry for chapter 1008 must fall within a day either side of thirty days from now.
        // The chapter read back reports that it came from the cache, with text equal to the
        // server's stored HTML.
        var expiresAt = await app.Reading.DownloadForOfflineAsync(1008);

        Assert.InRange(expiresAt!.Value, DateTime.UtcNow.AddDays(29), DateTime.UtcNow.AddDays(31));
        var offline = await app.Reading.GetChapterAsync(1008);
        Assert.True(offline.ServedFromOfflineCache);
        lock (stubs.Server.Store.Gate)
            Assert.Equal(stubs.Server.Store.Chapters.Single(c => c.Id == 1008).ContentHtml, offline.Content!.ContentText);
    }

    [Fact]
    public async Task TheWholeBookTakesTheReadableChaptersOnceAndSkipsThemNextTime()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

        // The first download of edition 101 reports 3 chapters saved, and a second run reports
        // none because they are already saved. Chapter 1004 has no vault copy afterwards.
        Assert.Equal((3, 0), await app.Reading.DownloadWholeBookForOfflineAsync(101, EditionFormat.Serialized));
        Assert.Equal((0, 0), await app.Reading.DownloadWholeBookForOfflineAsync(101, EditionFormat.Serialized));
        Assert.Null(await app.Vault.TryDecryptAsync(1004));
    }

    [Fact]
    public async Task ALockedChapterGetsNoPackage()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        var reader = ComicReader(app, 1046);

        // ChapterId is set to 1046 with no query applied. The download fails with a general
        // message and nothing is cached.
        await reader.DownloadOfflineCommand.ExecuteAsync(null);

        Assert.Equal("Could not save this chapter for offline reading.", reader.ErrorMessage);
        Assert.False(await app.Vault.IsCachedAsync(1046));
    }

    [Fact]
    public async Task ASessionWithoutADeviceKeyIsRefusedAPackage()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

        // Calling the API directly with only the session token means no device key is registered
        // for this session. The answer is code 01, with a message saying there is no registered
        // key.
        var answer = await stubs.Api.IssueOfflinePackageAsync(1045, app.Device.Auth.CurrentSession!.AccessToken);

        Assert.Equal("01", answer.ResponseCode);
        Assert.Contains("no registered key", answer.ResponseMessage);
    }
}

using Xunit;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Models.Entities;
using JalriTia.Stubs;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Media;

/// <summary>
/// Download for offline use (J21) and read offline (J22): packages the stand-in issues, wrapped to
/// the device's key, are opened by the client's own vault and codec.
/// </summary>
public class OfflineDownloadTests
{
    private static ComicReaderViewModel ComicReader(ReadingDevice app, long chapterId)
        => new(app.Reading, app.Wallet, new ReadingDevice.NoScreenProtection(), app.Library, app.Navigation) { ChapterId = chapterId };

    [Fact]
    public async Task AComicChapterDownloadedInTheReaderIsReadBackFromTheVault()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        var reader = ComicReader(app, 1045);

        await reader.DownloadOfflineCommand.ExecuteAsync(null);

        Assert.Null(reader.ErrorMessage);
        Assert.True(reader.IsDownloadedOffline);
        var page = await app.Reading.GetComicPageAsync(1045, 2);
        Assert.True(page.ServedFromOfflineCache);
        StubChapter chapter;
        lock (stubs.Server.Store.Gate)
            chapter = stubs.Server.Store.Chapters.Single(c => c.Id == 1045);
        Assert.Equal(StubStore.PageImage(chapter, chapter.Pages[2]).Bytes, page.ImageBytes);
    }

    [Fact]
    public async Task AnOwnedBookChapterIsKeptAsTextForAMonth()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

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

        await reader.DownloadOfflineCommand.ExecuteAsync(null);

        Assert.Equal("Could not save this chapter for offline reading.", reader.ErrorMessage);
        Assert.False(await app.Vault.IsCachedAsync(1046));
    }

    [Fact]
    public async Task ASessionWithoutADeviceKeyIsRefusedAPackage()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

        var answer = await stubs.Api.IssueOfflinePackageAsync(1045, app.Device.Auth.CurrentSession!.AccessToken);

        Assert.Equal("01", answer.ResponseCode);
        Assert.Contains("no registered key", answer.ResponseMessage);
    }
}

/*
 * Opens chapters of comic title 16, edition 119, in the comic reader view model over running
 * stubs. The tests check paging to the last page and on into a locked next issue, unlocking it
 * with coins, the refusal for a reader without enough coins, and that the reading service returns
 * no page bytes for a locked issue.
 */
using Xunit;
using JalriTia.Client.ViewModels;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Media;

/// <summary>Read a comic chapter, with the locked view and its unlock.</summary>
public class ComicReaderTests
{
    /// <summary>
    /// Compared with the first four bytes of a page image to show that real image data came back.
    /// </summary>
    private static readonly byte[] PngSignature = [0x89, (byte)'P', (byte)'N', (byte)'G'];

    private static async Task<ComicReaderViewModel> OpenAsync(ReadingDevice app, long chapterId, int chapterIndex)
    {
        var reader = new ComicReaderViewModel(app.Reading, app.Wallet, new ReadingDevice.NoScreenProtection(), app.Library, app.Navigation);
        reader.ApplyQueryAttributes(ReadingDevice.ChapterQuery(chapterId, 16, 119, chapterIndex, "Comic"));
        await ReadingDevice.SettledAsync(reader);
        return reader;
    }

    [Fact]
    public async Task AnIssueIsPagedThroughIntoTheNextIssueWhichIsLocked()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        var reader = await OpenAsync(app, 1045, 1);

        Assert.Equal((6, 0, "Issue 1: Storm Warning"), (reader.PageCount, reader.PageIndex, reader.ChapterTitle));
        Assert.Equal(PngSignature, reader.CurrentPageImageBytes![..4]);
        // Five NextPage calls move from page 0 to page 5, the last of six. That gives 100 percent
        // read, and the local library stores page 5 as the last page read.
        for (var page = 1; page < 6; page++)
            await reader.NextPageCommand.ExecuteAsync(null);
        Assert.Equal((5, 100), (reader.PageIndex, reader.PercentRead));
        Assert.Equal(5, (await app.Library.GetAsync(1045))!.LastReadPageIndex);

        // One more NextPage on the last page moves on to issue 1046, which opens locked at 15
        // coins against a balance of 40, with no page image.
        await reader.NextPageCommand.ExecuteAsync(null);

        Assert.Equal((1046L, 2, true), (reader.ChapterId, reader.ChapterNumber, reader.IsLocked));
        Assert.Equal((15m, 40), (reader.PriceToUnlock, reader.WalletBalance));
        Assert.Null(reader.CurrentPageImageBytes);
    }

    [Fact]
    public async Task UnlockingALockedIssueSpendsItsCoinsAndShowsItsFirstPage()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        var reader = await OpenAsync(app, 1046, 2);

        // The unlock spends 15 of 40, leaving 25, and loads the issue's five pages with the first
        // one shown.
        await reader.UnlockCommand.ExecuteAsync(null);

        Assert.Equal((false, 5), (reader.IsLocked, reader.PageCount));
        Assert.NotNull(reader.CurrentPageImageBytes);
        Assert.Equal(25, await app.Wallet.GetBalanceAsync());
    }

    [Fact]
    public async Task AReaderWithoutCoinsIsToldSoAndTheIssueStaysLocked()
    {
        await using var stubs = await RunningStubs.StartAsync();
        // Signed in as a different account whose unlock fails with a not-enough-coins message, so
        // the issue stays locked.
        using var app = await ReadingDevice.SignInAsync(stubs, "new_reader");
        var reader = await OpenAsync(app, 1046, 2);

        await reader.UnlockCommand.ExecuteAsync(null);

        Assert.True(reader.IsLocked);
        Assert.Contains("not enough coins", reader.ErrorMessage, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public async Task ALockedIssuesPagesAreRefused()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);

        // Asked directly through the reading service with no unlock, a locked issue's page gives
        // no success, sets the locked flag and returns no bytes.
        var page = await app.Reading.GetComicPageAsync(1046, 0);

        Assert.Equal((false, true, null), (page.Success, page.IsLocked, page.ImageBytes));
    }
}

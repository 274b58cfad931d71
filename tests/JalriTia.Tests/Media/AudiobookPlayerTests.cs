/*
 * Drives the audiobook player view model against running stub services through a signed-in
 * ReadingDevice. Each test opens a chapter with OpenAsync, which applies the chapter route's query
 * and waits for the load the view model starts by itself. The tests then check the stream URL over
 * real HTTP, the play, pause and seek requests the view model raises, the move to a locked next
 * chapter and its unlock with coins, playing from an offline file, and a download refused by the
 * platform's key store. A shared HttpClient fetches the audio URLs the way a media player would.
 */
using System.Net;
using System.Net.Http.Headers;
using Xunit;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Services.Content;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Media;

/// <summary>Listen to an audiobook chapter, with its unlock and offline copy.</summary>
public class AudiobookPlayerTests
{
    /// <summary>
    /// One static client is reused by every test. It only sends GETs to URLs the view model or
    /// reading service hands out.
    /// </summary>
    private static readonly HttpClient Player = new();

    private static async Task<AudiobookPlayerViewModel> OpenAsync(ReadingDevice app, long chapterId, int chapterIndex)
    {
        var player = new AudiobookPlayerViewModel(app.Reading, app.Wallet, app.Library, app.Navigation, app.CacheRoot);
        // Chapter 1005 opens as title 1, edition 102, in Audiobook format, at the given chapter
        // index.
        player.ApplyQueryAttributes(ReadingDevice.ChapterQuery(chapterId, 1, 102, chapterIndex, "Audiobook"));
        await ReadingDevice.SettledAsync(player);
        return player;
    }

    [Fact]
    public async Task AFreeChapterStreamsFromTheUrlHandedToThePlayerInRanges()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        using var player = await OpenAsync(app, 1005, 1);

        Assert.Equal(("The Well at Agadez (read by the author)", false, 1006L), (player.ChapterTitle, player.IsLocked, player.NextChapterId));
        // A request for bytes 0 to 11 must come back as 206 Partial Content, which lets a player
        // seek within the stream. The first four bytes must be a RIFF container header.
        var request = new HttpRequestMessage(HttpMethod.Get, player.AudioSourceUri) { Headers = { Range = new RangeHeaderValue(0, 11) } };
        var answer = await Player.SendAsync(request, TestContext.Current.CancellationToken);
        Assert.Equal(HttpStatusCode.PartialContent, answer.StatusCode);
        Assert.Equal("RIFF"u8.ToArray(), (await answer.Content.ReadAsByteArrayAsync(TestContext.Current.CancellationToken))[..4]);
        // GetLeftPart with UriPartial.Path drops the query string. The bare path answers 401, so
        // access depends on what the query carries.
        var withoutToken = player.AudioSourceUri!.GetLeftPart(UriPartial.Path);
        Assert.Equal(HttpStatusCode.Unauthorized, (await Player.GetAsync(withoutToken, TestContext.Current.CancellationToken)).StatusCode);
    }

    [Fact]
    public async Task TheControlsAskThePlayerToPlayPauseAndSeekWithinTheChapter()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        using var player = await OpenAsync(app, 1005, 1);
        var asked = new List<string>();
        player.PlayRequested += () => asked.Add("play");
        player.PauseRequested += () => asked.Add("pause");
        player.SeekRequested += at => asked.Add($"seek {at.TotalSeconds}");

        // The first toggle, while stopped, asks to play. From 10 s of 20 s, skip forward asks for
        // 20, clamped at the duration. Skip back then asks for 5, a 15 s step back from 20, and
        // the next skip back asks for 0 rather than a negative time. So the skips move Position
        // themselves, which is why it ends at 0:00 with progress 0.
        player.TogglePlayPauseCommand.Execute(null);
        player.OnPlaybackStateChanged(PlaybackState.Playing);
        player.Duration = TimeSpan.FromSeconds(20);
        player.Position = TimeSpan.FromSeconds(10);
        player.SkipForwardCommand.Execute(null);
        player.SkipBackCommand.Execute(null);
        player.SkipBackCommand.Execute(null);
        // While the player reports Buffering, the toggle treats it as playing and asks to pause.
        player.OnPlaybackStateChanged(PlaybackState.Buffering);
        player.TogglePlayPauseCommand.Execute(null);
        // One speed cycle moves the speed to 1.25, and the label shows the × sign.
        player.CycleSpeedCommand.Execute(null);

        Assert.Equal(["play", "seek 20", "seek 5", "seek 0", "pause"], asked);
        Assert.Equal(("0:00", "0:20", 0d), (player.PositionText, player.DurationText, player.Progress));
        Assert.Equal((1.25, "1.25×"), (player.CurrentSpeed, player.SpeedLabel));
    }

    [Fact]
    public async Task AtTheEndTheNextChapterOpensLockedAndUnlockingItPlaysIt()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        using var player = await OpenAsync(app, 1005, 1);
        // Setting Position equal to Duration puts the player at the end of the chapter before it
        // moves on.
        player.Position = player.Duration = TimeSpan.FromSeconds(20);

        await player.GoToNextChapterAsync();

        // Chapter 1006 opens locked at 25 coins against a balance of 40. Position and duration
        // reset, there is no source URI, and the server itself refuses the stream URL with 403.
        Assert.Equal((1006L, true, 25m, 40), (player.ChapterId, player.IsLocked, player.UnlockPrice, player.CoinBalance));
        Assert.Equal(("0:00", "0:00"), (player.PositionText, player.DurationText));
        Assert.Null(player.AudioSourceUri);
        var refused = await Player.GetAsync((await app.Reading.GetAudioAsync(1006)).StreamUrl, TestContext.Current.CancellationToken);
        Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);

        // The unlock spends the price, 40 − 25 = 15, and gives chapter 1006 a streaming source.
        await player.UnlockCommand.ExecuteAsync(null);

        Assert.False(player.IsLocked);
        Assert.Contains("GetChapterAudio/1006", player.AudioSourceUri!.AbsoluteUri);
        Assert.Equal(15, await app.Wallet.GetBalanceAsync());
    }

    [Fact]
    public async Task ADownloadedChapterPlaysFromAFileUnderTheOfflineAudioCacheUntilThePageCloses()
    {
        await using var stubs = await RunningStubs.StartAsync();
        using var app = await ReadingDevice.SignInAsync(stubs);
        // The download runs inside a using block, so the online page is disposed before the
        // offline one opens. The bytes then fetched with the offline cache turned off serve as the
        // reference copy.
        using (var online = await OpenAsync(app, 1005, 1))
        {
            await online.DownloadCommand.ExecuteAsync(null);
            Assert.Null(online.ErrorMessage);
        }
        var streamed = await Player.GetByteArrayAsync((await app.Reading.GetAudioAsync(1005, allowOfflineCache: false)).StreamUrl, TestContext.Current.CancellationToken);

        // Reopening the same chapter now plays a local file in the cache's offline-audio folder,
        // byte for byte equal to the stream. Disposing the page deletes that file.
        var offline = await OpenAsync(app, 1005, 1);

        var file = offline.AudioSourceUri!.LocalPath;
        Assert.Equal(Path.Combine(app.CacheRoot, "offline-audio"), Path.GetDirectoryName(file));
        Assert.Equal(streamed, await File.ReadAllBytesAsync(file, TestContext.Current.CancellationToken));
        Assert.True((await app.Library.GetAsync(1005))!.IsDownloadedOffline);
        offline.Dispose();
        Assert.False(File.Exists(file));
    }

    [Fact]
    public async Task OnLinuxTheDownloadShowsTheKeyStoresRefusalAndTheChapterStillPlays()
    {
        await using var stubs = await RunningStubs.StartAsync();
        // Both key services are the unsupported variants. The download fails with the platform
        // message, the chapter keeps its http stream, and nothing reaches the vault.
        using var app = await ReadingDevice.SignInAsync(stubs, identityKey: new UnsupportedDeviceIdentityKeyService(), vaultKey: new UnsupportedVaultKeyProvider());
        using var player = await OpenAsync(app, 1005, 1);

        await player.DownloadCommand.ExecuteAsync(null);

        Assert.Equal("Offline reading is only available on Windows in this build.", player.ErrorMessage);
        Assert.False(player.IsDownloading);
        Assert.Equal("http", player.AudioSourceUri!.Scheme);
        Assert.False(await app.Vault.IsCachedAsync(1005));
    }
}

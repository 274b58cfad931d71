/*
 * Drives DiscoverViewModel and ExploreViewModel against a server started by
 * RunningStubs.StartAsync, with RecordingNavigation capturing where commands navigate. Tests seed
 * the server's store under its Gate lock, call InitializeAsync, then wait with UntilAsync for the
 * shelves and counts that load without being awaited. Explore also reads a LocalLibraryStore in a
 * temporary folder, which Dispose deletes. Two tests shut the server down early to reach the
 * connection error paths, and one calls the title-details API directly to check locking and view
 * counting.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;
using JalriTia.Stubs;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Discover;

/// <summary>Discover, the genre filter and Explore through their view models against the stand-ins.</summary>
public sealed class DiscoverExploreTests : IDisposable
{
    private readonly DirectoryInfo _libraryRoot = Directory.CreateTempSubdirectory("explore-library-");
    private readonly RecordingNavigation _navigation = new();

    public void Dispose() => _libraryRoot.Delete(recursive: true);

    /// <summary>
    /// Creates a device on the running server and fails the test unless its sign-in succeeds.
    /// </summary>
    private async Task<RunningStubs.Device> SignedInAsync(RunningStubs stubs)
    {
        var device = stubs.NewDevice();
        Assert.True(await device.Auth.SignInAsync());
        return device;
    }

    /// <summary>Glass Harbour (edition 118) owned by three readers since yesterday: the most popular title of any window.</summary>
    private static void GlassHarbourReadThisWeek(RunningStubs stubs)
    {
        // Users 3, 4 and 6 are given edition 118 as gifts dated one day before now.
        lock (stubs.Server.Store.Gate)
            foreach (var userId in new long[] { 3, 4, 6 })
                stubs.Server.Store.Entitlements.Add(new StubEntitlement { UserId = userId, EditionId = 118, AcquiredVia = EntitlementSource.Gift, AcquiredAt = DateTime.UtcNow.AddDays(-1) });
    }

    /// <summary>Waits for the view model's fire-and-forget loads.</summary>
    private static async Task UntilAsync(Func<bool> condition)
    {
        // Polls every 20 ms and fails the test once 10 seconds pass without the condition holding.
        for (var waited = 0; !condition(); waited += 20)
        {
            Assert.True(waited < 10_000, "timed out waiting for the view model");
            await Task.Delay(20);
        }
    }

    [Fact]
    public async Task DiscoverShowsPagedTitlesShelvesAndTheUnreadBadgeAndOpensATitle()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var device = await SignedInAsync(stubs);
        // One unread note and one read note for user 1, plus one for user 7; the badge below must
        // count exactly one.
        lock (stubs.Server.Store.Gate)
            stubs.Server.Store.Notifications.AddRange([
                new StubNotification { UserId = 1, Message = "New chapter" },
                new StubNotification { UserId = 1, Message = "Seen", IsRead = true },
                new StubNotification { UserId = 7, Message = "Someone else's" }]);
        GlassHarbourReadThisWeek(stubs);
        var discover = new DiscoverViewModel(stubs.Api, device.Auth, _navigation);

        await discover.InitializeAsync();
        // The first page holds 20 titles with more to come; after LoadMore the total is 24 and
        // paging stops.
        Assert.Equal((20, true), (discover.Titles.Count, discover.HasMorePages));
        Assert.Equal("small-gods-of-the-kitchen", discover.Titles[0].Slug);

        await discover.LoadMoreCommand.ExecuteAsync(null);
        Assert.Equal((24, false), (discover.Titles.Count, discover.HasMorePages));

        // The shelves and the badge arrive through separate loads, so the test waits until each
        // has data.
        await UntilAsync(() => discover.MostViewedTitles.Count > 0 && discover.MostPopularAuthors.Count > 0 && discover.UnreadNotificationCount > 0);
        Assert.Equal("Orbit of Small Things", discover.MostViewedTitles[0].Name);
        Assert.Equal(("Glass Harbour", "Lindiwe Dube"), (discover.MostPopularTitles[0].Name, discover.MostPopularAuthors[0].AuthorName));
        // The top most-viewed author row reports both a title count and an activity count of 5.
        Assert.Equal(("Kofi Mensah", 5, 5), (discover.MostViewedAuthors[0].AuthorName, discover.MostViewedAuthors[0].TitleCount, discover.MostViewedAuthors[0].ActivityCount));
        Assert.Equal((1, true), (discover.UnreadNotificationCount, discover.HasUnreadNotifications));

        await discover.OpenTitleCommand.ExecuteAsync(discover.Titles[3]);
        // Opening a title navigates to titledetail with its slug as the slug parameter.
        Assert.Equal(("titledetail", discover.Titles[3].Slug), (_navigation.Route, _navigation.Parameters!["slug"]));
    }

    [Fact]
    public async Task TheGenreSheetFiltersByParentOrCustomGenreAndAnEmptyGenreRaisesTheNotice()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var discover = new DiscoverViewModel(stubs.Api, stubs.NewDevice().Auth, _navigation);
        await discover.InitializeAsync();

        // Opening the sheet fills GenreGroups, each group enumerating its child genres, along with
        // PopularGenres.
        discover.OpenGenreSheetCommand.Execute(null);
        var scienceFiction = discover.GenreGroups.Single(g => g.Name == "Science Fiction");
        Assert.Equal(["Afrofuturism", "Space Opera"], scienceFiction.Select(g => g.Name));
        Assert.Equal(["Short Reads", "Staff Picks", "Read Aloud"], discover.PopularGenres.Select(g => g.Name));

        // Choosing a child genre closes the sheet and reloads titles; the wait also requires two
        // titles so it cannot pass on the unfiltered list.
        discover.SelectGenreCommand.Execute(scienceFiction.Single(g => g.Name == "Afrofuturism"));
        await UntilAsync(() => !discover.IsBusy && discover.Titles.Count == 2);
        Assert.False(discover.IsGenreSheetOpen);
        Assert.Equal(["dust-riders", "signal-at-kumasi-station"], discover.Titles.Select(t => t.Slug));

        // Selecting the Poetry group's parent, which has no titles, empties the list and shows the
        // empty-genre notice.
        discover.SelectGenreCommand.Execute(discover.GenreGroups.Single(g => g.Name == "Poetry").Parent);
        await UntilAsync(() => discover.IsEmptyGenreResultVisible);
        Assert.Empty(discover.Titles);

        discover.CloseEmptyGenreResultCommand.Execute(null);
        // Closing the notice and clearing the filter brings back the first unfiltered page of 20.
        discover.ClearGenreFilterCommand.Execute(null);
        await UntilAsync(() => !discover.IsBusy && discover.Titles.Count == 20);
        Assert.False(discover.IsEmptyGenreResultVisible);
    }

    [Fact]
    public async Task ExploreSearchesAfterTheDebounceAndFillsItsShelvesFromTheReadersHistory()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var device = await SignedInAsync(stubs);
        var library = new LocalLibraryStore(_libraryRoot.FullName);
        // A recent library entry for a chapter of title 1 gives Explore a last-read title for its
        // history shelves.
        await library.UpsertAsync(new LocalLibraryEntry { ChapterId = 1001, TitleId = 1, TitleSlug = "the-salt-road", ChapterTitle = "The Well at Agadez", LastTouchedAtUtc = DateTime.UtcNow });
        GlassHarbourReadThisWeek(stubs);
        var explore = new ExploreViewModel(stubs.Api, device.Auth, library, _navigation);

        await explore.InitializeAsync();
        Assert.Equal((20, true), (explore.Results.Count, explore.HasMorePages));
        await UntilAsync(() => explore.RelatedTitles.Count > 0);
        Assert.Equal("Small Gods of the Kitchen", explore.NewReleases[0].Name);
        Assert.Equal("What the River Kept", explore.OldClassics[0].Name);
        Assert.Equal("Glass Harbour", explore.HotRightNow[0].Name);
        Assert.Equal("Mystery & Thriller", explore.GrowingGenres[0].Name);
        // The similar shelf holds Fantasy titles other than title 1, the untried shelf leaves out
        // Fantasy and Literary Fiction, and the related shelf holds only Literary Fiction titles.
        Assert.All(explore.SimilarToLastRead, t => Assert.Equal("Fantasy", t.GenreName));
        Assert.DoesNotContain(explore.SimilarToLastRead, t => t.Id == 1);
        Assert.DoesNotContain(explore.UntriedGenres, g => g.Name is "Fantasy" or "Literary Fiction");
        Assert.All(explore.RelatedTitles, t => Assert.Equal("Literary Fiction", t.GenreName));

        // Two quick edits in a row; browse mode ends at once, before any search result arrives.
        explore.SearchText = "zz";
        explore.SearchText = "HARBOUR";
        Assert.False(explore.IsBrowsing);
        // The search ignores case and finds one title.
        await UntilAsync(() => explore.Results.Count == 1);
        Assert.Equal("glass-harbour", explore.Results[0].Slug);
        // Waits 600 ms so that any late search for the first text would have time to replace the
        // results; they must still hold the single match.
        await Task.Delay(600);
        Assert.Equal("glass-harbour", explore.Results.Single().Slug);
    }

    [Fact]
    public async Task SearchMatchesTheAuthorAndStaysInsideTheSelectedGenre()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var explore = new ExploreViewModel(stubs.Api, stubs.NewDevice().Auth, new LocalLibraryStore(_libraryRoot.FullName), _navigation);
        await explore.InitializeAsync();

        explore.SelectGenreCommand.Execute(explore.Genres.Single(g => g.Name == "Science Fiction"));
        // Waits until the genre filter has applied, giving four Science Fiction results.
        await UntilAsync(() => !explore.IsBusy && explore.Results.Count == 4);
        explore.SearchText = "kofi";
        // SearchCommand runs at once; the results match on the author name and stay inside the
        // selected genre, in this order.
        await explore.SearchCommand.ExecuteAsync(null);

        Assert.Equal(["signal-at-kumasi-station", "orbit-of-small-things"], explore.Results.Select(t => t.Slug));
    }

    [Fact]
    public async Task TitleDetailsLockPaidChaptersForAnonymousReadersAndCountAsViews()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var token = (await SignedInAsync(stubs)).Auth.CurrentSession!.AccessToken;

        // Anonymous, owner, then anonymous again: three detail requests for the same title.
        var anonymous = await stubs.Api.GetTitleDetailsAsync("the-salt-road");
        var asOwner = await stubs.Api.GetTitleDetailsAsync("the-salt-road", token);
        await stubs.Api.GetTitleDetailsAsync("the-salt-road");

        // Reads the lock state and unlock price of the chapter with the given index in the first
        // edition.
        static (bool, decimal?) Chapter(GetTitleDetailsResponseDto details, int index)
            => details.Response.Editions[0].Chapters.Where(c => c.Index == index).Select(c => (c.IsLocked, c.PriceToUnlock)).Single();
        Assert.Equal((true, 20m), Chapter(anonymous, 3));
        // Chapter 3 is unlocked for the owner, while chapter 4 stays locked at 30.
        Assert.Equal((false, null), Chapter(asOwner, 3));
        Assert.Equal((true, 30m), Chapter(asOwner, 4));
        // The Views discovery list fetched here holds only this title, so the three detail
        // requests counted as views.
        var viewedThisWeek = await stubs.Api.GetDiscoveryTitlesAsync("Views", 7, 1);
        Assert.Equal("The Salt Road", viewedThisWeek.Response.Single().Name);
        Assert.Equal("01", (await stubs.Api.GetTitleDetailsAsync("iron-orchard")).ResponseCode);
    }

    [Fact]
    public async Task DiscoverShowsTheConnectionErrorWhenTheServerIsGone()
    {
        // Not disposed with await using, since the test shuts the server down itself before
        // loading.
        var stubs = await RunningStubs.StartAsync();
        var discover = new DiscoverViewModel(stubs.Api, stubs.NewDevice().Auth, _navigation);
        await stubs.DisposeAsync();
        await discover.InitializeAsync();

        // Loading against the closed server leaves no titles, no further pages and a connection
        // message.
        Assert.Equal("Could not load titles. Check your connection.", discover.ErrorMessage);
        Assert.Empty(discover.Titles);
        Assert.False(discover.HasMorePages);
    }

    [Fact]
    public async Task ALoadMoreThatFailsLeavesItsPageToBeLoadedAgain()
    {
        var stubs = await RunningStubs.StartAsync();
        var explore = new ExploreViewModel(stubs.Api, stubs.NewDevice().Auth, new LocalLibraryStore(_libraryRoot.FullName), _navigation);
        await explore.InitializeAsync();
        await stubs.DisposeAsync();

        // The first page loaded while the server was up; the failed load of the next page keeps
        // those 20 results and leaves HasMorePages true, so the page can be requested again.
        await explore.LoadMoreCommand.ExecuteAsync(null);

        Assert.Equal(("Could not load results. Check your connection.", 20, true), (explore.ErrorMessage, explore.Results.Count, explore.HasMorePages));
    }

    /// <summary>
    /// Keeps only the route and parameters of the latest navigation; going back is never available.
    /// </summary>
    private sealed class RecordingNavigation : INavigationService
    {
        public string? Route { get; private set; }
        public IDictionary<string, object>? Parameters { get; private set; }
        public bool CanGoBack => false;

        public Task GoToAsync(string route, IDictionary<string, object>? parameters = null)
        {
            (Route, Parameters) = (route, parameters);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Main-section navigation records the route with no parameters.
        /// </summary>
        public Task GoToMainSectionAsync(string route) => GoToAsync(route);
        public Task GoBackAsync() => Task.CompletedTask;
    }
}

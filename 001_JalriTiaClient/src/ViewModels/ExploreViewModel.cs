/*
 * Backs an explore screen that combines a paged, filterable title list with several discovery
 * sections. Search-text changes are debounced before page one reloads, genre changes reload page
 * one at once, and LoadMore appends later pages while the server reports more. InitializeAsync
 * loads genres and then the first page, and afterwards starts the discovery sections without
 * awaiting them. Those sections are filled from concurrent API calls and then from the local
 * library and the user's entitlements. The paging counters, the full genre list and the debounce
 * token source are shared by these paths.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class ExploreViewModel : BaseViewModel
{
    private const int PageSize = 20;
    /// <summary>
    /// Quiet period after the last keystroke before a search runs; a newer change inside this
    /// window cancels the pending one.
    /// </summary>
    private const int SearchDebounceMs = 400;
    /// <summary>
    /// Item cap for each discovery section.
    /// </summary>
    private const int SectionTake = 10;
    /// <summary>
    /// Day window sent with the "Popular" discovery request that fills HotRightNow.
    /// </summary>
    private const int HotWindowDays = 7;
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly ILocalLibraryStore _library;
    private readonly INavigationService _navigation;
    /// <summary>
    /// Token source for the pending debounced search; it is replaced on every text change and
    /// cancelled by a newer change or an explicit search.
    /// </summary>
    private CancellationTokenSource? _searchDebounceCts;
    /// <summary>
    /// One-based page last requested; a failed append rolls it back.
    /// </summary>
    private int _currentPage = 1;
    /// <summary>
    /// Page count from the last successful response, kept at least 1.
    /// </summary>
    private int _totalPages = 1;
    /// <summary>
    /// Full genre list from the last successful load; it feeds the genre sheet and UntriedGenres
    /// and stays empty until genres load.
    /// </summary>
    private List<GenreVm> _allGenres = [];

    [ObservableProperty] private GenreVm? _selectedGenre;
    [ObservableProperty] private bool _isGenreSheetOpen;
    [ObservableProperty] private string _genreSearchText = string.Empty;
    [ObservableProperty] private bool _isEmptyGenreResultVisible;

    public ObservableCollection<GenreVm> Genres { get; } = [];
    public ObservableCollection<TitleSummaryVm> Results { get; } = [];
    public ObservableCollection<GenreGroupItem> GenreGroups { get; } = [];
    public ObservableCollection<GenreVm> PopularGenres { get; } = [];

    // Taste-based sections (populated only when authenticated)
    public ObservableCollection<GenreVm> UntriedGenres { get; } = [];

    // Discovery sections
    public ObservableCollection<TitleSummaryVm> NewReleases { get; } = [];
    public ObservableCollection<TitleSummaryVm> SimilarToLastRead { get; } = [];
    public ObservableCollection<GenreVm> GrowingGenres { get; } = [];
    public ObservableCollection<TitleSummaryVm> OldClassics { get; } = [];
    public ObservableCollection<TitleSummaryVm> RelatedTitles { get; } = [];
    public ObservableCollection<TitleSummaryVm> HotRightNow { get; } = [];

    [ObservableProperty] private string searchText = string.Empty;
    [ObservableProperty] private int columnCount = 2;
    [ObservableProperty] private double cardCoverHeight = 140;

    public ExploreViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        ILocalLibraryStore library,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _library = library;
        _navigation = navigation;
        Title = "Explore";
    }

    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        await _navigation.GoToAsync("titledetail", new Dictionary<string, object>
        {
            ["slug"] = title.Slug
        });
    }

    /// <summary>
    /// Each change cancels the earlier delayed search, so typing "abc" quickly leaves only the
    /// search for "abc" running.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        // IsBrowsing is computed from SearchText, so bindings must be told it changed.
        OnPropertyChanged(nameof(IsBrowsing));
        _searchDebounceCts?.Cancel();
        _searchDebounceCts = new CancellationTokenSource();
        _ = DebouncedSearchAsync(_searchDebounceCts.Token);
    }

    public bool IsBrowsing => string.IsNullOrWhiteSpace(SearchText);

    private async Task DebouncedSearchAsync(CancellationToken token)
    {
        // A newer keystroke cancels the delay, and that search ends silently.
        try { await Task.Delay(SearchDebounceMs, token); }
        catch (TaskCanceledException) { return; }
        // Catches a cancellation that arrives after the delay finishes but before the load starts.
        if (token.IsCancellationRequested) return;
        await RunBusyAsync(LoadFirstPageAsync);
    }

    public async Task InitializeAsync()
    {
        // Once genres are loaded, repeated calls do nothing; if the genre load failed, a later
        // call retries everything.
        if (Genres.Count > 0) return;
        await RunBusyAsync(async () =>
        {
            await LoadGenresAsync();
            await LoadFirstPageAsync();
        });

        // Load discovery sections in the background after main load
        _ = LoadDiscoverySectionsAsync();
    }

    private async Task LoadDiscoverySectionsAsync()
    {
        try
        {
            // The token is passed to the discovery calls as is, and the taste-based pass checks it
            // for emptiness before using it.
            var accessToken = await _authSession.GetValidAccessTokenAsync();

            // All four requests start before any await, so they run concurrently.
            var newReleasesTask = _api.ListTitlesAsync(1, SectionTake, null);
            var oldClassicsTask = _api.GetDiscoveryTitlesAsync("OldClassics", 0, SectionTake, accessToken);
            var hotNowTask = _api.GetDiscoveryTitlesAsync("Popular", HotWindowDays, SectionTake, accessToken);
            var growingGenresTask = _api.GetGrowingGenresAsync(SectionTake, accessToken);

            // If any request throws, the await rethrows, so none of these sections or the
            // taste-based ones are filled and the catch below logs it.
            await Task.WhenAll(newReleasesTask, oldClassicsTask, hotNowTask, growingGenresTask);

            // Any code other than "00" clears the section to empty.
            FillTitles(NewReleases, newReleasesTask.Result.ResponseCode == "00" ? newReleasesTask.Result.Response?.Items : null);
            FillTitles(OldClassics, oldClassicsTask.Result.ResponseCode == "00" ? oldClassicsTask.Result.Response : null);
            FillTitles(HotRightNow, hotNowTask.Result.ResponseCode == "00" ? hotNowTask.Result.Response : null);
            FillGenres(GrowingGenres, growingGenresTask.Result.ResponseCode == "00" ? growingGenresTask.Result.Response : null);

            // Taste-based sections need a second pass because they depend on the user's library + genre list.
            await LoadTasteBasedSectionsAsync(accessToken);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ExploreViewModel.LoadDiscoverySectionsAsync failed");
        }
    }

    private async Task LoadTasteBasedSectionsAsync(string accessToken)
    {
        try
        {
            long? lastReadGenreId = null;
            // Most recently touched library entry; when the library is empty, SimilarToLastRead is
            // left as it was.
            var lastRead = (await _library.GetAllAsync())
                .OrderByDescending(e => e.LastTouchedAtUtc).FirstOrDefault();

            // Similar to last read: other titles in the same genre as the most recently opened entry.
            // The genre id is resolved via the backend title details.
            if (lastRead is not null)
            {
                var detail = await _api.GetTitleDetailsAsync(lastRead.TitleSlug);
                if (detail.ResponseCode == "00" && detail.Response is not null)
                {
                    lastReadGenreId = detail.Response.PrimaryGenreId;
                    // Asks for one extra title so that up to SectionTake remain after removing the
                    // last-read title: 11 returned including it leaves 10.
                    var resp = await _api.ListTitlesAsync(1, SectionTake + 1, genreId: lastReadGenreId);
                    var filtered = resp.ResponseCode == "00"
                        ? resp.Response?.Items
                            .Where(t => t.Id != lastRead.TitleId)
                            .Take(SectionTake)
                        : null;
                    FillTitles(SimilarToLastRead, filtered);
                }
            }

            // Without a token, the untried and related sections keep their previous contents.
            if (string.IsNullOrEmpty(accessToken)) return;

            // Genres the user hasn't explored
            var entitlementsResp = await _api.GetMyEntitlementsAsync(accessToken);
            if (entitlementsResp.ResponseCode == "00" && entitlementsResp.Response is not null)
            {
                var myTitles = entitlementsResp.Response;
                var readGenreIds = myTitles.Select(e => e.PrimaryGenreId).ToHashSet();

                // Uses the cached genre list, so if genres failed to load this section ends up
                // empty.
                FillGenres(UntriedGenres, _allGenres.Where(g => !readGenreIds.Contains(g.Id)).Take(SectionTake));

                // Related titles: the most-owned genre other than the last-read one
                if (myTitles.Count > 0)
                {
                    // Genres ordered by how many owned titles fall in each, most first.
                    var genreCounts = myTitles.GroupBy(e => e.PrimaryGenreId)
                        .OrderByDescending(g => g.Count()).ToList();
                    // Picks the most-owned genre that differs from the last-read one, falling back
                    // to the top genre. For counts {5:4, 2:3} with last-read genre 5 it picks 2;
                    // with only {5:4} it picks 5.
                    var topGenreId = genreCounts.Select(g => g.Key)
                        .FirstOrDefault(id => id != lastReadGenreId, genreCounts[0].Key);

                    var relatedResp = await _api.ListTitlesAsync(1, SectionTake, genreId: topGenreId);
                    FillTitles(RelatedTitles,
                        relatedResp.ResponseCode == "00" ? relatedResp.Response?.Items : null);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ExploreViewModel.LoadTasteBasedSectionsAsync failed");
        }
    }

    private static void FillTitles(ObservableCollection<TitleSummaryVm> target, IEnumerable<TitleSummaryVm>? items)
    {
        // Clearing first means a null or failed response empties the section instead of leaving
        // stale items.
        target.Clear();
        if (items is null) return;
        foreach (var item in items) target.Add(item);
    }

    private static void FillGenres(ObservableCollection<GenreVm> target, IEnumerable<GenreVm>? items)
    {
        target.Clear();
        if (items is null) return;
        foreach (var item in items) target.Add(item);
    }

    [RelayCommand]
    private async Task SearchAsync()
    {
        // Cancels any pending debounced search so the same query is not loaded twice.
        _searchDebounceCts?.Cancel();
        await RunBusyAsync(LoadFirstPageAsync);
    }

    [RelayCommand]
    private async Task LoadMoreAsync()
    {
        // Ignored while another load is running or when the last page is already shown.
        if (!HasMorePages || IsBusy) return;
        await RunBusyAsync(async () =>
        {
            // The page is advanced before fetching; FetchResultsAsync undoes this on failure.
            _currentPage++;
            await FetchResultsAsync(append: true);
        });
    }

    public bool HasMorePages => _currentPage < _totalPages;

    [RelayCommand]
    private void CloseEmptyGenreResult() => IsEmptyGenreResultVisible = false;

    partial void OnSelectedGenreChanged(GenreVm? value)
    {
        // Not awaited, so the property setter returns while the reload runs.
        _ = HandleGenreChangedAsync(value);
    }

    private async Task HandleGenreChangedAsync(GenreVm? genre)
    {
        await RunBusyAsync(LoadFirstPageAsync);
        // The notice appears only when a chosen genre yields nothing; clearing the filter hides
        // it.
        IsEmptyGenreResultVisible = genre is not null && Results.Count == 0;
    }

    [RelayCommand]
    private void OpenGenreSheet()
    {
        // If the text was not already empty, this assignment triggers a rebuild; the explicit call
        // below covers the case where it was already empty.
        GenreSearchText = string.Empty;
        RebuildGenreGroups();
        IsGenreSheetOpen = true;
    }

    [RelayCommand]
    private void CloseGenreSheet() => IsGenreSheetOpen = false;

    [RelayCommand]
    private void SelectGenre(GenreVm genre)
    {
        SelectedGenre = genre;
        IsGenreSheetOpen = false;
    }

    [RelayCommand]
    private void ClearGenreFilter()
    {
        SelectedGenre = null;
        IsGenreSheetOpen = false;
    }

    partial void OnGenreSearchTextChanged(string value) => RebuildGenreGroups();

    private void RebuildGenreGroups()
    {
        // Builds grouped and popular genre lists from the cached genres, filtered by the sheet's
        // search text.
        var (groups, popular) = GenreGrouping.BuildGroups(_allGenres, GenreSearchText);
        GenreGroups.Clear();
        foreach (var g in groups) GenreGroups.Add(g);

        PopularGenres.Clear();
        foreach (var g in popular) PopularGenres.Add(g);
    }

    private async Task LoadFirstPageAsync()
    {
        // Resetting to page one makes the fetch replace Results rather than append.
        _currentPage = 1;
        await FetchResultsAsync(append: false);
    }

    private async Task LoadGenresAsync()
    {
        try
        {
            var resp = await _api.ListGenresAsync();
            // On an error code, the earlier genre lists stay as they were and only the message is
            // shown.
            if (resp.ResponseCode != "00" || resp.Response is null)
            {
                ErrorMessage = resp.ResponseMessage;
                return;
            }
            _allGenres = resp.Response;
            Genres.Clear();
            foreach (var g in resp.Response) Genres.Add(g);
            RebuildGenreGroups();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ExploreViewModel.LoadGenresAsync failed");
            ErrorMessage = "Could not load genres.";
        }
    }

    private async Task FetchResultsAsync(bool append)
    {
        try
        {
            // Browsing with blank search text sorts by rating; with text, no sort is sent.
            var sortBy = string.IsNullOrWhiteSpace(SearchText) ? "Rating" : null;
            var resp = await _api.ListTitlesAsync(
                page: _currentPage,
                pageSize: PageSize,
                genreId: SelectedGenre?.Id,
                searchText: SearchText,
                sortBy: sortBy);

            if (resp.ResponseCode != "00" || resp.Response is null)
            {
                // Rolls back the page advance so the next LoadMore retries the same page.
                if (append) _currentPage--;
                ErrorMessage = resp.ResponseMessage;
                return;
            }

            // Keeps at least one page, so a response reporting 0 pages still gives HasMorePages
            // false after page one.
            _totalPages = Math.Max(resp.Response.TotalPages, 1);

            if (!append) Results.Clear();
            foreach (var item in resp.Response.Items)
                Results.Add(item);

            // HasMorePages is computed, so its change has to be raised by hand.
            OnPropertyChanged(nameof(HasMorePages));
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ExploreViewModel.FetchResultsAsync failed");
            // Same rollback as for an error response, so paging stays consistent after an
            // exception.
            if (append) _currentPage--;
            ErrorMessage = "Could not load results. Check your connection.";
        }
    }
}

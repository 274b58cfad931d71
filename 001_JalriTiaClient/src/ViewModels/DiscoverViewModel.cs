using System.Collections.ObjectModel;
using System.Linq;
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

/// <summary>
/// Drives the Discover tab: a paginated browse of published titles, an
/// optional single-genre filter, and the trending title / author rows.
/// Read-only — exposes no mutation commands.
/// </summary>
public partial class DiscoverViewModel : BaseViewModel
{
    private const int PageSize = 20;

    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    /// <summary>
    /// Number of trailing days back from "now" used to compute the rolling
    /// window passed to the discovery endpoint. Same value for all rows.
    /// </summary>
    private const int DiscoveryWindowDays = 90;

    /// <summary>
    /// Items requested per row.
    /// </summary>
    private const int DiscoveryTake = 10;

    [ObservableProperty]
    private GenreVm? selectedGenre;

    [ObservableProperty]
    private bool isGenreSheetOpen;

    /// <summary>
    /// Drives the bell badge on the Discover toolbar (mirrors HomeViewModel).
    /// </summary>
    [ObservableProperty]
    private int unreadNotificationCount;

    /// <summary>
    /// True when a genre filter returned no titles; shows the
    /// "nothing found" banner.
    /// </summary>
    [ObservableProperty]
    private bool isEmptyGenreResultVisible;

    private int _currentPage = 1;
    private int _totalPages = 1;

    /// <summary>
    /// True when the most recent page fetch left at least one more page on
    /// the server. Drives the visibility of the footer "Load more" button.
    /// </summary>
    public bool HasMorePages => _currentPage < _totalPages;

    /// <summary>
    /// Source-of-truth list from the most recent /api/Content/list-genres
    /// response. Kept separate from the grouped output so the search box
    /// can re-derive groups from the same matches without re-hitting the
    /// API.
    /// </summary>
    private List<GenreVm> _allGenres = new();

    /// <summary>
    /// Full genre list as returned by the API.
    /// </summary>
    public ObservableCollection<GenreVm> Genres { get; } = new();

    /// <summary>
    /// Paginated list of published titles, filtered by the selected genre.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> Titles { get; } = new();

    /// <summary>
    /// Grouped genre picker content, filtered against <see cref="GenreSearchText"/>.
    /// </summary>
    public ObservableCollection<GenreGroupItem> GenreGroups { get; } = new();

    /// <summary>
    /// Popular genres shown in the picker alongside the groups.
    /// </summary>
    public ObservableCollection<GenreVm> PopularGenres { get; } = new();

    /// <summary>
    /// Trailing-window "Most popular titles" row.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> MostPopularTitles { get; } = new();

    /// <summary>
    /// Trailing-window "Most viewed titles" row.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> MostViewedTitles { get; } = new();

    /// <summary>
    /// Trailing-window "Most commented titles" row.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> MostCommentedTitles { get; } = new();

    /// <summary>
    /// Trailing-window "Most popular authors" row.
    /// </summary>
    public ObservableCollection<AuthorSummaryVm> MostPopularAuthors { get; } = new();

    /// <summary>
    /// Trailing-window "Most viewed authors" row.
    /// </summary>
    public ObservableCollection<AuthorSummaryVm> MostViewedAuthors { get; } = new();

    /// <summary>
    /// Trailing-window "Most commented authors" row.
    /// </summary>
    public ObservableCollection<AuthorSummaryVm> MostCommentedAuthors { get; } = new();

    /// <summary>
    /// Search box content inside the genre picker. Each change re-derives
    /// <see cref="GenreGroups"/> and <see cref="PopularGenres"/>.
    /// </summary>
    [ObservableProperty]
    private string genreSearchText = string.Empty;

    /// <summary>
    /// Column count of the page's shelf grid.
    /// </summary>
    [ObservableProperty]
    private int columnCount = 2;

    /// <summary>
    /// Height reserved for each tile's cover image.
    /// </summary>
    [ObservableProperty]
    private double cardCoverHeight = 140;

    public DiscoverViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Discover";
    }

    /// <summary>
    /// Routes the tapped card to the title-detail page.
    /// </summary>
    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        await _navigation.GoToAsync("titledetail", new Dictionary<string, object>
        {
            ["slug"] = title.Slug,
        });
    }

    /// <summary>
    /// True when the bell badge should be shown.
    /// </summary>
    public bool HasUnreadNotifications => UnreadNotificationCount > 0;

    /// <summary>
    /// Loaded once per session. Genres first, then the first page of titles,
    /// then the discovery rows.
    /// </summary>
    public async Task InitializeAsync()
    {
        // Refresh the bell badge BEFORE the IsBusy gate — when returning to
        // Discover after reading notifications, the IsBusy guard inside
        // RunBusyAsync would otherwise suppress the count refresh and leave
        // the dot stuck. Fire-and-forget keeps initial render fast.
        _ = RefreshUnreadNotificationCountAsync();

        if (Genres.Count > 0)
        {
            return; // already populated — failsafe for double-fire lifecycle events
        }

        await RunBusyAsync(async () =>
        {
            await LoadGenresAsync();
            await LoadFirstPageAsync();
        });

        // Discovery rows load independently of the main Titles list — fire
        // and forget so a slow / failed discovery call doesn't block the
        // background grid, and vice versa.
        _ = LoadDiscoverySectionsAsync();
    }

    /// <summary>
    /// Fetches all six discovery rows in parallel: Titles × (popular /
    /// viewed / commented) and Authors × (popular / viewed / commented).
    /// Each row lands in its own ObservableCollection.
    /// </summary>
    private async Task LoadDiscoverySectionsAsync()
    {
        try
        {
            var token = await _authSession.GetValidAccessTokenAsync();
            var popularTitlesTask   = _api.GetDiscoveryTitlesAsync("Popular",  DiscoveryWindowDays, DiscoveryTake, token);
            var viewedTitlesTask    = _api.GetDiscoveryTitlesAsync("Views",    DiscoveryWindowDays, DiscoveryTake, token);
            var commentedTitlesTask = _api.GetDiscoveryTitlesAsync("Comments", DiscoveryWindowDays, DiscoveryTake, token);
            var popularAuthorsTask   = _api.GetDiscoveryAuthorsAsync("Popular",  DiscoveryWindowDays, DiscoveryTake, token);
            var viewedAuthorsTask    = _api.GetDiscoveryAuthorsAsync("Views",    DiscoveryWindowDays, DiscoveryTake, token);
            var commentedAuthorsTask = _api.GetDiscoveryAuthorsAsync("Comments", DiscoveryWindowDays, DiscoveryTake, token);

            await Task.WhenAll(popularTitlesTask, viewedTitlesTask, commentedTitlesTask, popularAuthorsTask, viewedAuthorsTask, commentedAuthorsTask);

            FillTitles(MostPopularTitles, popularTitlesTask.Result);
            FillTitles(MostViewedTitles, viewedTitlesTask.Result);
            FillTitles(MostCommentedTitles, commentedTitlesTask.Result);
            FillAuthors(MostPopularAuthors, popularAuthorsTask.Result);
            FillAuthors(MostViewedAuthors, viewedAuthorsTask.Result);
            FillAuthors(MostCommentedAuthors, commentedAuthorsTask.Result);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "DiscoverViewModel.LoadDiscoverySectionsAsync failed");
        }
    }

    private static void FillTitles(ObservableCollection<TitleSummaryVm> target, GetDiscoveryTitlesResponseDto response)
    {
        target.Clear();
        if (response.ResponseCode != "00" || response.Response == null)
        {
            return; // row stays empty
        }
        foreach (var t in response.Response)
        {
            target.Add(t);
        }
    }

    private static void FillAuthors(ObservableCollection<AuthorSummaryVm> target, GetDiscoveryAuthorsResponseDto response)
    {
        target.Clear();
        if (response.ResponseCode != "00" || response.Response == null)
        {
            return;
        }
        foreach (var a in response.Response)
        {
            target.Add(a);
        }
    }

    /// <summary>
    /// Fetches the authenticated reader's unread notification count.
    /// Failures are logged and swallowed so a flaky call doesn't dirty
    /// ErrorMessage.
    /// </summary>
    public async Task RefreshUnreadNotificationCountAsync()
    {
        try
        {
            var token = await _authSession.GetValidAccessTokenAsync();
            if (token is null)
            {
                return;
            }

            var response = await _api.GetUnreadNotificationCountAsync(token);
            if (response.ResponseCode == "00" && response.Response is not null)
            {
                UnreadNotificationCount = response.Response.Count;
                OnPropertyChanged(nameof(HasUnreadNotifications));
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "DiscoverViewModel.RefreshUnreadNotificationCountAsync failed");
        }
    }

    [RelayCommand]
    private async Task RefreshAsync()
    {
        await RunBusyAsync(LoadFirstPageAsync);
    }

    /// <summary>
    /// Next-page request from the footer "Load more" button. The button is
    /// collapsed via <see cref="HasMorePages"/>, but the IsBusy guard still
    /// stops a double-tap from racing two appends.
    /// </summary>
    [RelayCommand]
    private async Task LoadMoreAsync()
    {
        if (!HasMorePages || IsBusy)
        {
            return;
        }

        await RunBusyAsync(async () =>
        {
            _currentPage++;
            await FetchTitlesAsync(append: true);
        });
    }

    [RelayCommand]
    private void CloseEmptyGenreResult()
    {
        IsEmptyGenreResultVisible = false;
    }

    partial void OnSelectedGenreChanged(GenreVm? value)
    {
        _ = HandleGenreChangedAsync(value);
    }

    partial void OnGenreSearchTextChanged(string value)
    {
        RebuildGenreGroups();
    }

    /// <summary>
    /// Reset state machine when the selected genre changes: jump back to
    /// page 1, refetch. Setting genre to null sends no genreId so the API
    /// returns every published title. Also flips
    /// <see cref="IsEmptyGenreResultVisible"/> when a genre filter
    /// returns zero titles.
    /// </summary>
    private async Task HandleGenreChangedAsync(GenreVm? genre)
    {
        await RunBusyAsync(LoadFirstPageAsync);
        IsEmptyGenreResultVisible = genre != null && Titles.Count == 0;
    }

    /// <summary>
    /// Opens the genre picker sheet.
    /// </summary>
    [RelayCommand]
    private void OpenGenreSheet()
    {
        // The picker starts from a clean search.
        GenreSearchText = string.Empty;
        RebuildGenreGroups();
        IsGenreSheetOpen = true;
    }

    /// <summary>Closes the genre sheet without changing the current selection.</summary>
    [RelayCommand]
    private void CloseGenreSheet()
    {
        IsGenreSheetOpen = false;
    }

    /// <summary>
    /// Genre tapped in the sheet — apply, close once. <see cref="HandleGenreChangedAsync"/>
    /// already resets the shelf page to 1 and refetches.
    /// </summary>
    [RelayCommand]
    private void SelectGenre(GenreVm genre)
    {
        SelectedGenre = genre;
        IsGenreSheetOpen = false;
    }

    /// <summary>
    /// "All genres" tile / clear-filter button — reset the filter, close the
    /// sheet.
    /// </summary>
    [RelayCommand]
    private void ClearGenreFilter()
    {
        SelectedGenre = null;
        IsGenreSheetOpen = false;
    }

    /// <summary>
    /// Re-derives <see cref="GenreGroups"/> and <see cref="PopularGenres"/>
    /// from <see cref="_allGenres"/> and the current
    /// <see cref="GenreSearchText"/>. The source list is unchanged so
    /// re-deriving after a search-clear restores the original groups without
    /// re-hitting the API.
    /// </summary>
    private void RebuildGenreGroups()
    {
        var (groups, popular) = GenreGrouping.BuildGroups(_allGenres, GenreSearchText);

        GenreGroups.Clear();
        foreach (var g in groups)
        {
            GenreGroups.Add(g);
        }

        PopularGenres.Clear();
        foreach (var p in popular)
        {
            PopularGenres.Add(p);
        }
    }

    private async Task LoadFirstPageAsync()
    {
        _currentPage = 1;
        await FetchTitlesAsync(append: false);
    }

    private async Task LoadGenresAsync()
    {
        try
        {
            var response = await _api.ListGenresAsync(null);

            if (response.ResponseCode != "00" || response.Response is null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            _allGenres = response.Response;
            Genres.Clear();
            foreach (var g in response.Response)
            {
                Genres.Add(g);
            }

            RebuildGenreGroups();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "DiscoverViewModel.LoadGenresAsync failed");
            ErrorMessage = "Could not load genres.";
        }
    }

    private async Task FetchTitlesAsync(bool append)
    {
        try
        {
            var response = await _api.ListTitlesAsync(
                _currentPage,
                PageSize,
                SelectedGenre?.Id,
                null,
                null,
                null,
                null,
                null);

            if (response.ResponseCode != "00" || response.Response is null)
            {
                if (append) _currentPage--;
                ErrorMessage = response.ResponseMessage;
                return;
            }

            _totalPages = Math.Max(response.Response.TotalPages, 1);

            if (!append)
            {
                Titles.Clear();
            }

            foreach (var title in response.Response.Items)
            {
                Titles.Add(title);
            }

            OnPropertyChanged(nameof(HasMorePages));
        }
        catch (Exception ex)
        {
            Log.Error(ex, "DiscoverViewModel.FetchTitlesAsync failed");
            if (append) _currentPage--;
            ErrorMessage = "Could not load titles. Check your connection.";
        }
    }
}

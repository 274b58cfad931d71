/*
 * Runs a page-by-page comic reader. Navigation query values set the chapter and title context,
 * then LoadChapterAsync fetches the chapter from the reading service, or uses the local library
 * entry when that fails. It then either shows a locked state with the wallet balance, or records
 * the chapter in the library and loads the first page image. Page and chapter commands change
 * PageIndex or ChapterId and reload through these same methods, and each page image that loads
 * saves reading progress. Unlocking spends coins and reloads the chapter, and screen protection is
 * on only between OnAppearing and OnDisappearing or Dispose.
 */
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Security;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class ComicReaderViewModel : BaseViewModel, IQueryAttributable, IDisposable
{
    private readonly IChapterReadingService _chapterReading;
    private readonly IWalletService _wallet;
    private readonly IScreenProtectionService _screenProtection;
    private readonly ILocalLibraryStore _library;
    private readonly INavigationService _navigation;
    /// <summary>
    /// Title context taken only from the navigation query and written into the library entry on
    /// every unlocked chapter load.
    /// </summary>
    private long _titleId;
    private string _titleSlug = string.Empty;
    private long _editionId;
    /// <summary>
    /// Moving to the next or previous chapter adds or subtracts one here, so neighbouring chapters
    /// are taken to have consecutive indexes.
    /// </summary>
    private int _chapterIndex;

    [ObservableProperty] private long chapterId;
    [ObservableProperty] private string chapterTitle = string.Empty;
    [ObservableProperty] private int chapterNumber;
    [ObservableProperty] private long? previousChapterId;
    [ObservableProperty] private long? nextChapterId;
    /// <summary>
    /// Starts at 1 so that, before anything loads, CanGoNextPage is false and PercentRead is 100.
    /// </summary>
    [ObservableProperty] private int pageCount = 1;
    [ObservableProperty] private bool isLocked;
    [ObservableProperty] private decimal? priceToUnlock;
    [ObservableProperty] private int? walletBalance;
    [ObservableProperty] private int pageIndex;

    /// <summary>Bytes of the current page image of the comic chapter. Null while loading
    /// or if the page failed to load.</summary>
    [ObservableProperty] private byte[]? currentPageImageBytes;

    /// <summary>True if the current page image failed to load — the reader shows a
    /// "try again" state instead of a blank area.</summary>
    [ObservableProperty] private bool pageLoadFailed;
    [ObservableProperty] private bool isChromeVisible = true;
    [ObservableProperty] private bool isDownloadedOffline;

    public ComicReaderViewModel(
        IChapterReadingService chapterReading,
        IWalletService wallet,
        IScreenProtectionService screenProtection,
        ILocalLibraryStore library,
        INavigationService navigation)
    {
        _chapterReading = chapterReading;
        _wallet = wallet;
        _screenProtection = screenProtection;
        _library = library;
        _navigation = navigation;
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenCommentsAsync()
        => await _navigation.GoToAsync("comments", new Dictionary<string, object> { ["chapterId"] = ChapterId });

    /// <summary>
    /// Computed, not generated, so the view sees changes only through the OnPropertyChanged calls
    /// after a page image loads.
    /// </summary>
    public bool CanGoNextPage => PageIndex < PageCount - 1;
    public bool CanGoPreviousPage => PageIndex > 0;

    /// <summary>
    /// Pages count as read up to and including the current one: with 4 pages on PageIndex 1, (2 *
    /// 100 / 4) gives 50. With 3 pages on PageIndex 0, 33.3 rounds to 33, and a single page gives
    /// 100.
    /// </summary>
    public int PercentRead => PageCount > 1
        ? (int)Math.Round((PageIndex + 1) * 100.0 / PageCount)
        : 100;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Every key is optional; a missing key leaves the earlier value in place, and Convert
        // throws on a value that is not numeric.
        if (query.TryGetValue("chapterId", out var value))
        {
            ChapterId = Convert.ToInt64(value);
        }
        // titleId/editionId/chapterIndex/titleName/titleSlug are needed to record the
        // reading progress in the local library.
        if (query.TryGetValue("titleId", out var titleIdValue)) _titleId = Convert.ToInt64(titleIdValue);
        if (query.TryGetValue("editionId", out var editionIdValue)) _editionId = Convert.ToInt64(editionIdValue);
        if (query.TryGetValue("chapterIndex", out var chapterIndexValue))
        {
            _chapterIndex = Convert.ToInt32(chapterIndexValue);
            ChapterNumber = _chapterIndex;
        }
        if (query.TryGetValue("titleName", out var titleNameValue) && titleNameValue is string titleName)
        {
            Title = titleName;
        }
        if (query.TryGetValue("titleSlug", out var titleSlugValue) && titleSlugValue is string titleSlug)
        {
            _titleSlug = titleSlug;
        }

        // The method is synchronous, so the chapter load is started and its task discarded instead
        // of awaited.
        _ = RunBusyAsync(LoadChapterAsync);
    }

    public void OnAppearing() => _screenProtection.Enable();

    public void OnDisappearing() => _screenProtection.Disable();

    [RelayCommand]
    private async Task NextPageAsync()
    {
        // On the last page this moves to the next chapter instead. LoadChapterAsync then resets
        // PageIndex to 0, and on the last page of the last chapter nothing happens.
        if (CanGoNextPage)
        {
            PageIndex++;
            await RunBusyAsync(() => LoadPageImageAsync(PageIndex));
        }
        else if (NextChapterId is { } nextId)
        {
            ChapterId = nextId;
            _chapterIndex++;
            ChapterNumber = _chapterIndex;
            await RunBusyAsync(LoadChapterAsync);
        }
    }

    [RelayCommand]
    private async Task PreviousPageAsync()
    {
        // Going back into the previous chapter also opens it at page 0, not at its last page.
        if (CanGoPreviousPage)
        {
            PageIndex--;
            await RunBusyAsync(() => LoadPageImageAsync(PageIndex));
        }
        else if (PreviousChapterId is { } prevId)
        {
            ChapterId = prevId;
            _chapterIndex--;
            ChapterNumber = _chapterIndex;
            await RunBusyAsync(LoadChapterAsync);
        }
    }

    [RelayCommand]
    private void ToggleChrome() => IsChromeVisible = !IsChromeVisible;

    /// <summary>
    /// Reloads the same PageIndex after PageLoadFailed was set.
    /// </summary>
    [RelayCommand]
    private async Task RetryPageAsync() => await RunBusyAsync(() => LoadPageImageAsync(PageIndex));

    [RelayCommand]
    private async Task UnlockAsync()
    {
        await RunBusyAsync(async () =>
        {
            // Only the success flag and error message are used. On success the chapter is
            // reloaded, so the lock state comes again from the server.
            var (success, _, _, errorMessage) = await _wallet.UnlockChapterWithCoinsAsync(ChapterId);

            if (!success)
            {
                ErrorMessage = errorMessage ?? "Could not unlock this chapter.";
                return;
            }

            await LoadChapterAsync();
        });
    }

    [RelayCommand]
    private async Task DownloadOfflineAsync()
    {
        await RunBusyAsync(async () =>
        {
            // A null expiry means the download failed; otherwise the expiry is stored with the
            // library entry.
            DateTime? offlineExpiresAt;
            try
            {
                offlineExpiresAt = await _chapterReading.DownloadComicForOfflineAsync(ChapterId);
            }
            catch (PlatformNotSupportedException ex)
            {
                ErrorMessage = ex.Message;
                return;
            }

            if (offlineExpiresAt is null)
            {
                ErrorMessage = "Could not save this chapter for offline reading.";
                return;
            }

            IsDownloadedOffline = true;
            await _library.MarkDownloadedAsync(ChapterId, offlineExpiresAt);
        });
    }

    /// <summary>
    /// Chooses the chapter data source, the server result first and then the local entry, and stops
    /// with an error when neither is there. The local entry is always read, because its download
    /// flag and offline expiry are carried into the upserted entry.
    /// </summary>
    private async Task LoadChapterAsync()
    {
        var result = await _chapterReading.GetChapterAsync(ChapterId);
        var localEntry = await _library.GetAsync(ChapterId);

        if (result.Success && result.Content is not null)
        {
            // Trust the server's current lock state on each open instead of any
            // locally cached entry.
            IsLocked = result.IsLocked;
            PriceToUnlock = result.PriceToUnlock;
            ChapterTitle = result.Content.Title ?? string.Empty;
            PreviousChapterId = result.Content.PreviousChapterId;
            NextChapterId = result.Content.NextChapterId;
            // A missing or zero page count becomes 1, so paging and PercentRead never divide by
            // zero.
            PageCount = Math.Max(result.Content.PageCount ?? 1, 1);
        }
        else if (localEntry is not null)
        {
            // Loading from the server failed (probably offline): fall back to the
            // metadata stored in the local library.
            IsLocked = false;
            PriceToUnlock = null;
            ChapterTitle = localEntry.ChapterTitle ?? string.Empty;
            PreviousChapterId = localEntry.PreviousChapterId;
            NextChapterId = localEntry.NextChapterId;
            // Uses the page count saved with the last reading progress, again at least 1.
            PageCount = Math.Max(localEntry.LastReadPageCount, 1);
        }
        else
        {
            ErrorMessage = result.ErrorMessage ?? "Could not load this chapter.";
            return;
        }

        // A locked chapter collapses to one empty page and returns before any library write or
        // image request.
        if (IsLocked)
        {
            CurrentPageImageBytes = null;
            PageIndex = 0;
            PageCount = 1; // nothing to page through until unlocked
            WalletBalance = await _wallet.GetBalanceAsync();
            return;
        }

        // Every chapter load starts at page 0, so the last read page stored in the library is not
        // restored.
        PageIndex = 0;
        IsDownloadedOffline = localEntry?.IsDownloadedOffline ?? false;
        // IsFree is always true here because locked chapters returned above. LastReadPageIndex is
        // written as 0, and UpdateReadingProgressAsync advances it as pages load.
        await _library.UpsertAsync(new LocalLibraryEntry
        {
            ChapterId = ChapterId,
            TitleId = _titleId,
            TitleSlug = _titleSlug,
            TitleName = Title,
            EditionId = _editionId,
            ChapterIndex = _chapterIndex,
            ChapterTitle = ChapterTitle,
            PreviousChapterId = PreviousChapterId,
            NextChapterId = NextChapterId,
            EditionFormat = "Comic",
            IsFree = !IsLocked,
            IsDownloadedOffline = IsDownloadedOffline,
            OfflineExpiresAtUtc = localEntry?.OfflineExpiresAtUtc,
            LastReadPageIndex = PageIndex,
            LastReadPageCount = PageCount,
        });

        await LoadPageImageAsync(PageIndex);
    }

    private async Task LoadPageImageAsync(int index)
    {
        // Cleared first so a failed or slow request never leaves the previous page's image or
        // failure state showing.
        PageLoadFailed = false;
        CurrentPageImageBytes = null;

        try
        {
            var result = await _chapterReading.GetComicPageAsync(ChapterId, index);

            if (!result.Success || result.ImageBytes is null)
            {
                // An existing ErrorMessage is replaced only when the service gives a non-empty
                // one; PageLoadFailed alone drives the retry state.
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    ErrorMessage = result.ErrorMessage;
                }
                PageLoadFailed = true;
                return;
            }

            CurrentPageImageBytes = result.ImageBytes;
            // Once set, the flag stays true for this chapter even if later pages come from the
            // server.
            IsDownloadedOffline = IsDownloadedOffline || result.ServedFromOfflineCache;
            OnPropertyChanged(nameof(PercentRead));
            OnPropertyChanged(nameof(CanGoNextPage));
            OnPropertyChanged(nameof(CanGoPreviousPage));

            // Progress is saved only after an image actually arrived, with the page index and the
            // current page count.
            await _library.UpdateReadingProgressAsync(ChapterId, index, PageCount);
        }
        catch (Exception ex)
        {
            // Exceptions are logged and turned into the retry state instead of propagating to the
            // calling command.
            Log.Error(ex, "ComicReaderViewModel.LoadPageImageAsync failed for chapter {ChapterId} page {PageIndex}", ChapterId, index);
            PageLoadFailed = true;
        }
    }

    public void Dispose()
    {
        // Turns protection off as OnDisappearing does, for when the model goes away without that
        // call.
        _screenProtection.Disable();
        GC.SuppressFinalize(this);
    }
}

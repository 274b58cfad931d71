using JalriTia.Client.Auth;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Platform;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Security;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Serilog;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Client.ViewModels;

public partial class ReaderViewModel : BaseViewModel, IQueryAttributable, IDisposable
{
    private readonly IChapterReadingService _chapterReading;
    private readonly IChapterPaginationService _pagination;
    private readonly IWalletService _wallet;
    private readonly ILocalLibraryStore _library;
    private readonly IWatermarkService _watermark;
    private readonly IAuthSessionService _authSession;
    private readonly IScreenProtectionService _screenProtection;
    private readonly IImmersiveModeService _immersiveMode;
    private readonly IJalriTiaApiClient _api;
    private readonly INavigationService _navigation;
    private readonly IHapticFeedbackService _haptics;
    private readonly IPreferencesStore _preferences;

    // Raw chapter text from the server, used by the plain-text pagination fallback.
    private string? _rawContentText;

    [ObservableProperty]
    private long chapterId;

    private long _titleId;
    private long _editionId;
    private int _chapterIndex;

    // The parent title's slug (e.g. "the-dragon-s-demise") and the raw server paragraph
    // texts.
    [ObservableProperty]
    private string? titleSlug;

    private List<string> _serverParagraphs = new();

    private List<FormattedParagraphVm> _serverFormattedParagraphs = new();

    // Per-paragraph open-thread comment counts (keyed by the 0-based paragraph index),
    // refreshed when a chapter loads. Painted onto each paragraph's CommentCount so the
    // reader view shows how many open threads are anchored on each paragraph.
    private Dictionary<int, int> _commentCounts = new();

    // Per-paragraph reference popups (keyed by 0-based paragraph index) — footnotes,
    // endnotes, captions and glossary entries — refreshed alongside the comment counts.
    private Dictionary<int, List<ReaderPopupItem>> _referencePopups = new();

    // Whether the open edition is a Serialized one — recorded on the local library entry.
    private bool _isSerializedEdition = true;

    // Chapters (ChapterId -> GetChapterAsync result) already fetched ahead of time by
    // PrefetchAdjacentChapters — the next/previous chapter — so turning the page can
    // render straight away instead of waiting on a download. Each entry is consumed once
    // when the user navigates onto that chapter.
    private readonly Dictionary<long, ChapterReadResult> _prefetchedChapters = new();

    // Chapter ids with a prefetch already in flight, so the same request isn't kicked
    // off twice.
    private readonly HashSet<long> _prefetchInFlightChapterIds = new();

    [ObservableProperty] private string chapterTitle = string.Empty;

    [ObservableProperty]
    private long? previousChapterId;

    [ObservableProperty]
    private long? nextChapterId;

    [ObservableProperty]
    private bool isLocked;

    [ObservableProperty]
    private decimal? priceToUnlock;

    [ObservableProperty]
    private int? walletBalance;

    [ObservableProperty]
    private int chapterNumber;

    [ObservableProperty]
    private bool isDownloadedOffline;

    [ObservableProperty]
    private string? watermarkText;

    // 0.0 = not scrolled, 1.0 = bottom of chapter; persisted as reading progress
    [ObservableProperty]
    private double scrollProgressFraction;

    // Whole-number percentage of the chapter read, derived from ScrollProgressFraction.
    public int PercentRead => (int)Math.Round(ScrollProgressFraction * 100);

    [ObservableProperty]
    private ReadingSettings settings;

    // Full-screen illustration zoom overlay (long-press / image tap)
    [ObservableProperty]
    private bool isIllustrationZoomVisible;

    [ObservableProperty]
    private byte[]? zoomedIllustrationBytes;

    // Reference popup (footnote / endnote / caption / glossary) bottom-sheet overlay
    [ObservableProperty]
    private bool isReferencePopupVisible;

    [ObservableProperty]
    private ReaderPopupItem? selectedReferencePopup;

    // Reading-settings bottom sheet overlay
    [ObservableProperty]
    private bool isSettingsSheetOpen;

    [ObservableProperty]
    private ReaderBottomBarTab activeBottomBarTab;

    // Fires when a chapter has finished loading, with the chapter's saved progress so the
    // reading surface can move to where the reader left off.
    public event Action<double>? ChapterReady;

    [ObservableProperty]
    private bool isChromeVisible = true;

    partial void OnNextChapterIdChanged(long? value)
    {
        OnPropertyChanged(nameof(CanRateBook));
    }

    partial void OnScrollProgressFractionChanged(double value)
    {
        OnPropertyChanged(nameof(PercentRead));
    }

    partial void OnActiveBottomBarTabChanged(ReaderBottomBarTab value)
    {
        OnPropertyChanged(nameof(IsNavigateTabActive));
        OnPropertyChanged(nameof(IsDisplayTabActive));
        OnPropertyChanged(nameof(IsTypographyTabActive));
        OnPropertyChanged(nameof(IsMoreTabActive));
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    [RelayCommand]
    private async Task NextChapterAsync()
    {
        // A fast tap while rendering would land on a stale screen; drop the tap until the
        // current render finishes.
        if (IsBusy)
        {
            return;
        }

        if (NextChapterId.HasValue)
        {
            SaveScrollProgress();
            ChapterId = NextChapterId.Value;
            _chapterIndex++;
            await RunBusyAsync(LoadChapterAsync);
        }
    }

    [RelayCommand]
    private async Task PreviousChapterAsync()
    {
        if (IsBusy)
        {
            return;
        }

        if (PreviousChapterId.HasValue)
        {
            SaveScrollProgress();
            ChapterId = PreviousChapterId.Value;
            _chapterIndex--;
            await RunBusyAsync(LoadChapterAsync);
        }
    }

    [RelayCommand]
    private async Task UnlockAsync()
    {
        await RunBusyAsync(async () =>
        {
            var (success, _, _, errorMessage) = await _wallet.UnlockChapterWithCoinsAsync(ChapterId);

            if (!success)
            {
                ErrorMessage = errorMessage ?? "Could not unlock this chapter.";
            }
            else
            {
                _haptics.Perform();
                await LoadChapterAsync();
            }
        });
    }

    [RelayCommand]
    private async Task DownloadOfflineAsync()
    {
        await RunBusyAsync(async () =>
        {
            DateTime? expiresAtUtc;
            try
            {
                expiresAtUtc = await _chapterReading.DownloadForOfflineAsync(ChapterId);
            }
            catch (PlatformNotSupportedException ex)
            {
                ErrorMessage = ex.Message;
                return;
            }

            if (expiresAtUtc is null)
            {
                ErrorMessage = "Could not save this chapter for offline reading.";
            }
            else
            {
                IsDownloadedOffline = true;
                await _library.MarkDownloadedAsync(ChapterId, expiresAtUtc);
            }
        });
    }

    [RelayCommand]
    private void IncreaseFontSize()
    {
        Settings.FontSize = Math.Min(Settings.FontSize + 2, 32);
        OnSettingsTypographyChanged();
    }

    [RelayCommand]
    private void DecreaseFontSize()
    {
        Settings.FontSize = Math.Max(Settings.FontSize - 2, 12);
        OnSettingsTypographyChanged();
    }

    [RelayCommand]
    private void SetTheme(ReaderTheme theme)
    {
        Settings.Theme = theme;
        SaveSettings();
    }

    [RelayCommand]
    private void SetActiveBottomBarTab(ReaderBottomBarTab tab)
    {
        ActiveBottomBarTab = tab;
    }

    [RelayCommand]
    private void SetFontFamily(string fontFamily)
    {
        Settings.FontFamily = fontFamily;
        SaveSettings();
    }

    [RelayCommand]
    private void ApplyCustomBackgroundHex()
    {
        if (!HexColorValidator.TryNormalize(CustomBackgroundHexInput, out var normalized))
        {
            ErrorMessage = "Enter a valid HEX color, e.g. #1F1F1F.";
            return;
        }

        Settings.Theme = ReaderTheme.Custom;
        Settings.CustomBackgroundHex = normalized;
        Settings.CustomGradientStartHex = string.Empty;
        Settings.CustomGradientEndHex = string.Empty;
        OnSettingsTypographyChanged();
    }

    [RelayCommand]
    private void ApplyCustomTextHex()
    {
        if (!HexColorValidator.TryNormalize(CustomTextHexInput, out var normalized))
        {
            ErrorMessage = "Enter a valid HEX color, e.g. #1F1F1F.";
            return;
        }

        Settings.Theme = ReaderTheme.Custom;
        Settings.CustomTextHex = normalized;
        OnSettingsTypographyChanged();
    }

    [RelayCommand]
    private void SelectGradientPreset(ReaderGradientPreset preset)
    {
        Settings.Theme = ReaderTheme.Custom;
        Settings.CustomGradientStartHex = preset.StartHex;
        Settings.CustomGradientEndHex = preset.EndHex;
        Settings.CustomBackgroundHex = string.Empty;
        if (string.IsNullOrEmpty(Settings.CustomTextHex))
        {
            Settings.CustomTextHex = preset.TextHex;
        }

        OnSettingsTypographyChanged();
    }

    [RelayCommand]
    private void OpenSettingsSheet()
    {
        IsSettingsSheetOpen = true;
    }

    // Shows or hides the reader chrome.
    [RelayCommand]
    private void ToggleChrome()
    {
        IsChromeVisible = !IsChromeVisible;
    }

    [RelayCommand]
    private void CloseSettingsSheet()
    {
        IsSettingsSheetOpen = false;
    }

    // Opens the chapter-list bottom sheet, lazily fetching the full chapter list from the
    // title details endpoint the first time it's opened.
    [RelayCommand]
    private async Task OpenChapterListAsync()
    {
        IsChapterListOpen = true;

        if (ChapterListItems.Count > 0 || string.IsNullOrEmpty(TitleSlug))
        {
            return;
        }

        IsChapterListLoading = true;

        try
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            var result = await _api.GetTitleDetailsAsync(TitleSlug, accessToken);

            var edition = result.ResponseCode == "00"
                ? result.Response?.Editions.FirstOrDefault(e => e.Id == _editionId)
                : null;

            if (edition is not null)
            {
                foreach (var chapter in edition.Chapters.OrderBy(c => c.Index))
                {
                    ChapterListItems.Add(chapter);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.OpenChapterListAsync failed for TitleSlug {TitleSlug}", TitleSlug);
        }
        finally
        {
            IsChapterListLoading = false;
        }
    }

    [RelayCommand]
    private void CloseChapterList()
    {
        IsChapterListOpen = false;
    }

    // Unlocks every still-locked chapter in the open edition with coins in a single
    // purchase.
    [RelayCommand]
    private async Task UnlockRemainingChaptersAsync()
    {
        if (IsBulkActionBusy || _editionId == 0)
        {
            return;
        }

        IsBulkActionBusy = true;
        BulkActionStatusText = "Unlocking remaining chapters…";

        try
        {
            var (success, unlockedCount, coinsSpent, newBalance, errorMessage) =
                await _wallet.BulkUnlockChaptersWithCoinsAsync(_editionId);

            if (!success)
            {
                ErrorMessage = errorMessage ?? "Could not unlock the remaining chapters.";
                BulkActionStatusText = null;
                return;
            }

            WalletBalance = newBalance;
            BulkActionStatusText = unlockedCount == 0
                ? "You already own every chapter."
                : $"Unlocked {unlockedCount} chapter{(unlockedCount == 1 ? string.Empty : "s")} for {coinsSpent} coins.";
            _haptics.Perform();

            // Reload the chapter list so the newly unlocked chapters show as owned, and
            // reload the open chapter if it was one of the locked ones.
            ChapterListItems.Clear();
            await OpenChapterListAsync();

            if (IsLocked)
            {
                await LoadChapterAsync();
            }
        }
        finally
        {
            IsBulkActionBusy = false;
        }
    }

    // Saves every chapter in the open edition onto this device for offline reading in a
    // single pass, reporting progress as it goes; failed chapters are counted rather than
    // aborting the rest of the book.
    [RelayCommand]
    private async Task DownloadWholeBookAsync()
    {
        if (IsBulkActionBusy || _editionId == 0)
        {
            return;
        }

        IsBulkActionBusy = true;
        BulkActionStatusText = "Preparing download…";

        try
        {
            var (downloadedCount, failedCount) = await _chapterReading.DownloadWholeBookForOfflineAsync(
                _editionId,
                _isSerializedEdition ? EditionFormat.Serialized : EditionFormat.Standalone,
                new Progress<(int Downloaded, int Total)>(progress =>
                {
                    // Progress<T> posts its reports, so one may arrive after the outcome below is set.
                    if (!IsBulkActionBusy) return;
                    BulkActionStatusText = progress.Total == 0
                        ? "Every chapter is already downloaded."
                        : $"Downloading {progress.Downloaded} of {progress.Total}…";
                }));

            BulkActionStatusText = failedCount > 0
                ? $"Downloaded {downloadedCount}, {failedCount} failed — check your connection and try again."
                : downloadedCount == 0
                    ? "Every chapter is already downloaded."
                    : $"Downloaded {downloadedCount} chapter{(downloadedCount == 1 ? string.Empty : "s")} for offline reading.";

            if (downloadedCount > 0)
            {
                _haptics.Perform();
            }
        }
        catch (PlatformNotSupportedException ex)
        {
            BulkActionStatusText = ex.Message;
        }
        finally
        {
            IsBulkActionBusy = false;
        }
    }

    // Jumps straight to a chapter picked from the chapter list, mirroring the same id/index
    // assignment and reload the next/previous chapter commands do — closes the sheet first
    // so the chapter beginning to load isn't hidden behind it.
    [RelayCommand]
    private async Task JumpToChapterAsync(ChapterSummaryVm chapter)
    {
        IsChapterListOpen = false;

        if (IsBusy || chapter.Id == ChapterId)
        {
            return;
        }

        SaveScrollProgress();
        ChapterId = chapter.Id;
        _chapterIndex = chapter.Index;
        await RunBusyAsync(LoadChapterAsync);
    }

    // Opens the full-screen zoom overlay for one illustration.
    [RelayCommand]
    private void ViewIllustration(ReaderIllustrationItem item)
    {
        ZoomedIllustrationBytes = item.ImageBytes;
        IsIllustrationZoomVisible = true;
    }

    [RelayCommand]
    private void CloseIllustrationZoom()
    {
        IsIllustrationZoomVisible = false;
    }

    // Opens the reference-popup bottom sheet for one footnote / endnote / caption /
    // glossary entry a paragraph row's marker was tapped for.
    [RelayCommand]
    private void ViewReferencePopup(ReaderPopupItem item)
    {
        SelectedReferencePopup = item;
        IsReferencePopupVisible = true;
    }

    [RelayCommand]
    private void CloseReferencePopup()
    {
        IsReferencePopupVisible = false;
    }

    private async Task LoadChapterAsync()
    {
        Paragraphs = new ObservableCollection<ReaderParagraphItem>();

        // Kick the two count/popup refreshes off without awaiting them yet, so they
        // overlap with loading the chapter content; only RenderParagraphs() needs them.
        var commentCountsTask = LoadCommentCountsAsync();
        var referencePopupsTask = LoadReferencePopupsAsync();

        // A prefetched copy of this chapter renders with no wait; otherwise fetch it.
        var result = _prefetchedChapters.Remove(ChapterId, out var prefetched)
            ? prefetched
            : await _chapterReading.GetChapterAsync(ChapterId);

        Log.Information("ReaderViewModel.LoadChapterAsync: ChapterId={ChapterId} Success={Success} ServedFromOfflineCache={ServedFromOfflineCache} ServedFromPrefetchCache={ServedFromPrefetchCache} IsLocked={IsLocked} ContentLength={ContentLength}",
            ChapterId, result.Success, result.ServedFromOfflineCache, prefetched is not null, result.IsLocked, result.Content?.ContentText?.Length ?? -1);

        if (!result.Success || result.Content is null)
        {
            ErrorMessage = result.ErrorMessage ?? "Could not load this chapter.";
            return;
        }

        ChapterNumber = _chapterIndex;
        IsLocked = result.IsLocked;
        PriceToUnlock = result.PriceToUnlock;
        IsDownloadedOffline = result.ServedFromOfflineCache;

        if (IsLocked)
        {
            // Locked chapters get no local-library bookkeeping — show the title from the
            // locked response and the wallet balance for the unlock flow.
            Paragraphs = new ObservableCollection<ReaderParagraphItem>();
            ChapterTitle = result.Content.Title ?? string.Empty;
            PreviousChapterId = result.Content.PreviousChapterId;
            NextChapterId = result.Content.NextChapterId;
            WalletBalance = await _wallet.GetBalanceAsync();
            return;
        }

        // An owned chapter can additionally be protected by the reader's own content
        // password lock; stop here and show the prompt if it hasn't been passed yet.
        if (!await EnsureContentLockPassedAsync())
        {
            Paragraphs = new ObservableCollection<ReaderParagraphItem>();
            ChapterTitle = result.Content.Title ?? string.Empty;
            return;
        }

        // Fall back to the local library entry for the heading and, for offline copies,
        // the previous/next navigation.
        var localEntry = await _library.GetAsync(ChapterId);
        ChapterTitle = string.IsNullOrEmpty(result.Content.Title)
            ? localEntry?.ChapterTitle ?? string.Empty
            : result.Content.Title;
        PreviousChapterId = result.ServedFromOfflineCache
            ? localEntry?.PreviousChapterId
            : result.Content.PreviousChapterId;
        NextChapterId = result.ServedFromOfflineCache
            ? localEntry?.NextChapterId
            : result.Content.NextChapterId;
        TitleSlug = string.IsNullOrEmpty(result.Content.TitleSlug) ? TitleSlug : result.Content.TitleSlug;

        _rawContentText = result.Content.ContentText ?? string.Empty;
        _serverParagraphs = result.Content.Paragraphs;
        _serverFormattedParagraphs = result.Content.FormattedParagraphs;
        await Task.WhenAll(commentCountsTask, referencePopupsTask);
        RenderParagraphs();

        var savedProgress = localEntry?.ScrollProgressFraction ?? 0;
        ScrollProgressFraction = savedProgress;

        Log.Information("ReaderViewModel.LoadChapterAsync: upserting LocalLibraryEntry ChapterId={ChapterId} TitleId={TitleId} EditionId={EditionId} ChapterIndex={ChapterIndex} TitleName=\"{TitleName}\" ChapterTitle=\"{ChapterTitle}\"",
            ChapterId, _titleId, _editionId, _chapterIndex, Title, ChapterTitle);
        await _library.UpsertAsync(new LocalLibraryEntry
        {
            ChapterId = ChapterId,
            TitleId = _titleId,
            TitleSlug = TitleSlug ?? string.Empty,
            TitleName = Title,
            EditionId = _editionId,
            ChapterIndex = _chapterIndex,
            ChapterTitle = ChapterTitle,
            EditionFormat = _isSerializedEdition ? "Serialized" : "Standalone",
            PreviousChapterId = PreviousChapterId,
            NextChapterId = NextChapterId,
            IsFree = !IsLocked,
            IsDownloadedOffline = IsDownloadedOffline || (localEntry?.IsDownloadedOffline ?? false),
            ScrollProgressFraction = savedProgress,
            OfflineExpiresAtUtc = localEntry?.OfflineExpiresAtUtc
        });

        _ = PushReadingProgressToServerAsync(ChapterId, savedProgress, lastReadPageIndex: 0, lastReadPageCount: 0);

        ChapterReady?.Invoke(savedProgress);

        _ = LoadIllustrationsAsync(result.Content.IllustrationPlacements, result.Content.IllustrationIds);

        PrefetchAdjacentChapters();
    }

    // Fills in each paragraph's illustrations with their downloaded image bytes — the
    // chapter-content response only carries image references. Kicked off un-awaited, so
    // paragraph text renders immediately and illustrations fill in as their downloads
    // complete. Downloads run in parallel (capped at 4 in flight at a time via a
    // SemaphoreSlim); each download is best-effort on its own, and placements are added
    // back in their original order so the result is deterministic regardless of which
    // downloads finish first.
    private async Task LoadIllustrationsAsync(
        List<ChapterIllustrationPlacementVm> placements,
        List<long> illustrationIds)
    {
        // Responses without placements only carry IllustrationIds — give each a placement
        // after the last paragraph so every returned illustration still renders.
        if (placements.Count == 0)
        {
            placements = illustrationIds
                .Select(id => new ChapterIllustrationPlacementVm { Id = id, AfterParagraphCount = int.MaxValue })
                .ToList();
        }

        if (placements.Count == 0 || Paragraphs.Count == 0)
        {
            return;
        }

        // Authenticated endpoint — no valid session means nothing can be downloaded.
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            return;
        }

        var paragraphs = Paragraphs.ToList();

        using var throttle = new SemaphoreSlim(4);
        var downloads = placements
            .Select(p => DownloadIllustrationAsync(p.Id, accessToken, throttle))
            .ToList();

        for (var i = 0; i < placements.Count; i++)
        {
            var bytes = await downloads[i];

            // Each illustration's position comes from the server's placement, given as a
            // paragraph count.
            if (bytes is not null)
            {
                PlaceIllustration(paragraphs, placements[i].AfterParagraphCount, new ReaderIllustrationItem
                {
                    IllustrationId = placements[i].Id,
                    ImageBytes = bytes
                });
            }
        }
    }

    // Best-effort single-illustration download for LoadIllustrationsAsync, throttled by
    // the shared semaphore. Null means no image to show (network error, missing file,
    // not authorized) — the paragraph still renders without the image.
    private async Task<byte[]?> DownloadIllustrationAsync(long illustrationId, string accessToken, SemaphoreSlim throttle)
    {
        await throttle.WaitAsync();

        try
        {
            var imageResult = await _api.GetChapterIllustrationImageAsync(illustrationId, accessToken);

            return imageResult.Success && imageResult.Bytes is { Length: > 0 }
                ? imageResult.Bytes
                : null;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.LoadIllustrationsAsync failed for illustration {IllustrationId}", illustrationId);
            return null;
        }
        finally
        {
            throttle.Release();
        }
    }

    // An image positioned before every paragraph lands on the first one; one positioned
    // after N paragraphs lands on the Nth (index N-1), clamped to the chapter's actual
    // paragraph count so a placement never points past what's on screen.
    private static void PlaceIllustration(List<ReaderParagraphItem> paragraphs, int afterParagraphCount, ReaderIllustrationItem illustration)
    {
        if (afterParagraphCount <= 0)
        {
            paragraphs[0].IllustrationsBefore.Add(illustration);
            return;
        }

        var targetIndex = Math.Min(afterParagraphCount, paragraphs.Count) - 1;
        paragraphs[targetIndex].IllustrationsAfter.Add(illustration);
    }

    private void OnSettingsTypographyChanged()
    {
        SaveSettings();
    }

    // Builds the paragraph items from the server's formatted paragraphs, or from the
    // paginated plain text when no formatted paragraphs were returned.
    private void RenderParagraphs()
    {
        var items = new List<ReaderParagraphItem>();
        var session = _authSession.CurrentSession;
        var watermarked = false;

        if (_serverFormattedParagraphs.Count > 0)
        {
            foreach (var paragraph in _serverFormattedParagraphs)
            {
                var runs = paragraph.Runs;

                // Embed a hidden, session-bound signature into the first run of the
                // first paragraph (see WatermarkService), keeping the run's formatting.
                if (!watermarked && session is not null && runs.Count > 0)
                {
                    var first = runs[0];
                    runs = runs.ToList();
                    runs[0] = new FormattedRunVm
                    {
                        Text = _watermark.EmbedInvisibleSignature(first.Text, session),
                        Bold = first.Bold,
                        Italic = first.Italic,
                        Underline = first.Underline,
                        Strikethrough = first.Strikethrough,
                        Superscript = first.Superscript,
                        Subscript = first.Subscript,
                        LinkUrl = first.LinkUrl
                    };
                    watermarked = true;
                }

                var index = items.Count;
                items.Add(new ReaderParagraphItem
                {
                    ParagraphIndex = index,
                    Text = string.Concat(runs.Select(r => r.Text)),
                    BlockType = paragraph.BlockType,
                    Runs = runs,
                    CommentCount = _commentCounts.TryGetValue(index, out var openCount) ? openCount : 0,
                    Popups = _referencePopups.TryGetValue(index, out var popups) ? popups : new List<ReaderPopupItem>()
                });
            }

            Paragraphs = new ObservableCollection<ReaderParagraphItem>(items);
            return;
        }

        // Fallback path — responses without FormattedParagraphs only carry ContentText,
        // which is split into paragraphs through IChapterPaginationService.
        var pages = _pagination.Paginate(ChapterId, ChapterTitle, _rawContentText ?? string.Empty, Settings);
        foreach (var paragraph in pages is { Count: > 0 } ? pages.SelectMany(p => p.Paragraphs) : new List<ChapterParagraphModel>())
        {
            var text = paragraph.Text;

            if (!watermarked && session is not null)
            {
                text = _watermark.EmbedInvisibleSignature(text, session);
                watermarked = true;
            }

            items.Add(new ReaderParagraphItem
            {
                ParagraphIndex = paragraph.ParagraphIndex,
                Text = text,
                BlockType = "Paragraph",
                Runs = [new FormattedRunVm { Text = text }],
                CommentCount = _commentCounts.TryGetValue(paragraph.ParagraphIndex, out var openCountFallback) ? openCountFallback : 0,
                Popups = _referencePopups.TryGetValue(paragraph.ParagraphIndex, out var popupsFallback) ? popupsFallback : new List<ReaderPopupItem>()
            });
        }

        Paragraphs = new ObservableCollection<ReaderParagraphItem>(items);
    }

    // Open-thread comment counts for the open chapter, keyed by 0-based paragraph index.
    // Counts for paragraphs that aren't displayed are simply never read.
    private async Task LoadCommentCountsAsync()
    {
        try
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                _commentCounts = new();
                return;
            }

            var result = await _api.GetCommentCountsAsync(ChapterId, accessToken);
            _commentCounts = result.ResponseCode == "00" && result.Response is not null
                ? result.Response
                : new();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.LoadCommentCountsAsync failed for chapter {ChapterId}", ChapterId);
            _commentCounts = new();
        }
    }

    // Per-paragraph reference popups (footnote/endnote/caption/glossary), grouped into
    // the same ParagraphIndex-keyed shape as _commentCounts. A chapter with none simply
    // draws nothing in those positions — popups are entirely optional per paragraph.
    private async Task LoadReferencePopupsAsync()
    {
        try
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                _referencePopups = new();
                return;
            }

            var result = await _api.GetChapterReferencePopupsAsync(ChapterId, accessToken);
            _referencePopups = result.ResponseCode == "00" && result.Response is not null
                ? result.Response
                    .GroupBy(p => p.ParagraphIndex)
                    .ToDictionary(
                        g => g.Key,
                        g => g.Select(p => new ReaderPopupItem
                        {
                            Id = p.Id,
                            Type = p.Type,
                            BodyText = p.BodyText
                        }).ToList())
                : new();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.LoadReferencePopupsAsync failed for chapter {ChapterId}", ChapterId);
            _referencePopups = new();
        }
    }

    [RelayCommand]
    private async Task OpenParagraphCommentsAsync(ReaderParagraphItem item)
    {
        await _navigation.GoToAsync("comments", new Dictionary<string, object>
        {
            ["chapterId"] = ChapterId,
            ["paragraphIndex"] = item.ParagraphIndex,
            ["passageText"] = item.Text
        });
    }

    [RelayCommand]
    private async Task OpenChapterCommentsAsync()
    {
        await _navigation.GoToAsync("comments", new Dictionary<string, object>
        {
            ["chapterId"] = ChapterId
        });
    }

    // Inline comments bottom-sheet overlay, reachable without leaving the reader.
    [ObservableProperty]
    private bool isCommentsSheetOpen;

    // Which paragraph (if any) the open comments sheet is scoped to — null = whole chapter.
    [ObservableProperty]
    private int? pendingCommentsParagraphIndex;

    [ObservableProperty]
    private string? pendingCommentsPassageText;

    [RelayCommand]
    private void OpenParagraphCommentsSheet(ReaderParagraphItem item)
    {
        PendingCommentsParagraphIndex = item.ParagraphIndex;
        PendingCommentsPassageText = item.Text;
        IsCommentsSheetOpen = true;
    }

    [RelayCommand]
    private void OpenChapterCommentsSheet()
    {
        PendingCommentsParagraphIndex = null;
        PendingCommentsPassageText = null;
        IsCommentsSheetOpen = true;
    }

    [RelayCommand]
    private void CloseCommentsSheet()
    {
        IsCommentsSheetOpen = false;
    }

    private async Task PushReadingProgressToServerAsync(long chapterId, double? scrollProgressFraction, int lastReadPageIndex, int lastReadPageCount)
    {
        try
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                return;
            }

            await _api.UpdateReadingProgressAsync(new UpdateReadingProgressViewModel
            {
                ChapterId = chapterId,
                ScrollProgressFraction = scrollProgressFraction,
                LastReadPageIndex = lastReadPageIndex,
                LastReadPageCount = lastReadPageCount
            }, accessToken);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.PushReadingProgressToServerAsync failed for chapter {ChapterId}", chapterId);
        }
    }

    // Fetches the next and previous chapters ahead of time, stashing them in
    // _prefetchedChapters so turning the page renders with no wait.
    private void PrefetchAdjacentChapters()
    {
        if (NextChapterId is { } nextId)
        {
            PrefetchChapterAsync(nextId);
        }

        if (PreviousChapterId is { } previousId)
        {
            PrefetchChapterAsync(previousId);
        }
    }

    private async Task PrefetchChapterAsync(long chapterId)
    {
        if (chapterId == ChapterId
            || _prefetchedChapters.ContainsKey(chapterId)
            || !_prefetchInFlightChapterIds.Add(chapterId))
        {
            return;
        }

        try
        {
            var result = await _chapterReading.GetChapterAsync(chapterId);

            // A locked chapter carries no ContentText at all — nothing worth prefetching;
            // the normal LoadChapterAsync fetch handles it (and its lock/unlock UX) the
            // moment the user actually arrives.
            if (result.Success && result.Content is not null && !result.IsLocked)
            {
                _prefetchedChapters[chapterId] = result;

                Log.Information("ReaderViewModel.PrefetchChapterAsync: cached ChapterId={ChapterId} for instant next/previous navigation", chapterId);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.PrefetchChapterAsync failed for chapter {ChapterId}", chapterId);
        }
        finally
        {
            _prefetchInFlightChapterIds.Remove(chapterId);
        }
    }

    // Session-wide, not persisted: an edition or chapter unlocked with its password once
    // this session stays unlocked for every subsequent chapter load.
    private static readonly HashSet<long> _sessionUnlockedEditionIds = new();

    // Checks whether the currently-open chapter — or its whole edition — has a content
    // lock set, and if so shows the password prompt and returns false; returns true if no
    // lock applies (already unlocked this session, or none set at all).
    private async Task<bool> EnsureContentLockPassedAsync()
    {
        if (_sessionUnlockedEditionIds.Contains(_editionId) || _sessionUnlockedChapterIds.Contains(ChapterId))
        {
            return true;
        }

        var locks = await GetContentLocksAsync();
        if (locks is null)
        {
            return true;
        }

        HasContentLock = locks.LockedEditionIds.Contains(_editionId) || locks.LockedChapterIds.Contains(ChapterId);
        if (!HasContentLock)
        {
            return true;
        }

        PasswordLockInput = string.Empty;
        PasswordLockErrorMessage = null;
        IsPasswordLockPromptVisible = true;
        return false;
    }

    private static readonly HashSet<long> _sessionUnlockedChapterIds = new();

    private async Task<ContentLocksVm?> GetContentLocksAsync()
    {
        if (_cachedContentLocks is not null)
        {
            return _cachedContentLocks;
        }

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            return null;
        }

        var result = await _api.GetMyContentLocksAsync(accessToken);
        if (result.ResponseCode == "00" && result.Response is not null)
        {
            _cachedContentLocks = result.Response;
        }

        return _cachedContentLocks;
    }

    [RelayCommand]
    private async Task VerifyPasswordLockAsync()
    {
        if (string.IsNullOrWhiteSpace(PasswordLockInput))
        {
            PasswordLockErrorMessage = "Enter the password.";
            return;
        }

        IsVerifyingPasswordLock = true;
        PasswordLockErrorMessage = null;

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            IsVerifyingPasswordLock = false;
            PasswordLockErrorMessage = "Please sign in again.";
            return;
        }

        var result = await _api.VerifyContentLockAsync(new VerifyContentLockViewModel
        {
            ChapterId = ChapterId,
            Password = PasswordLockInput
        }, accessToken);

        IsVerifyingPasswordLock = false;

        if (result.ResponseCode != "00")
        {
            PasswordLockErrorMessage = result.ResponseMessage ?? "Incorrect password.";
            return;
        }

        _sessionUnlockedEditionIds.Add(_editionId);
        _sessionUnlockedChapterIds.Add(ChapterId);
        IsPasswordLockPromptVisible = false;
        PasswordLockInput = string.Empty;
        await LoadChapterAsync();
    }

    [RelayCommand]
    private void OpenManageLockSheet()
    {
        NewLockPasswordInput = string.Empty;
        ManageLockErrorMessage = null;
        IsManageLockSheetOpen = true;
    }

    [RelayCommand]
    private void CloseManageLockSheet()
    {
        IsManageLockSheetOpen = false;
    }

    [RelayCommand]
    private async Task SaveContentLockAsync()
    {
        if (string.IsNullOrWhiteSpace(NewLockPasswordInput))
        {
            ManageLockErrorMessage = "Enter a password.";
            return;
        }

        IsSavingLock = true;
        ManageLockErrorMessage = null;

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            IsSavingLock = false;
            ManageLockErrorMessage = "Please sign in again.";
            return;
        }

        var result = await _api.SetContentLockAsync(new SetContentLockViewModel
        {
            EditionId = _editionId,
            Password = NewLockPasswordInput
        }, accessToken);

        IsSavingLock = false;

        if (result.ResponseCode != "00")
        {
            ManageLockErrorMessage = result.ResponseMessage ?? "Could not save lock.";
            return;
        }

        _cachedContentLocks = null;
        HasContentLock = true;
        _sessionUnlockedEditionIds.Add(_editionId);
        NewLockPasswordInput = string.Empty;
        IsManageLockSheetOpen = false;
    }

    [RelayCommand]
    private async Task RemoveContentLockAsync()
    {
        IsSavingLock = true;
        ManageLockErrorMessage = null;

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            IsSavingLock = false;
            ManageLockErrorMessage = "Please sign in again.";
            return;
        }

        var result = await _api.RemoveContentLockAsync(new RemoveContentLockViewModel
        {
            EditionId = _editionId
        }, accessToken);

        IsSavingLock = false;

        if (result.ResponseCode == "00")
        {
            _cachedContentLocks = null;
            HasContentLock = false;
            IsManageLockSheetOpen = false;
        }
        else
        {
            ManageLockErrorMessage = result.ResponseMessage ?? "Could not remove lock.";
        }
    }

    public ReaderViewModel(
        IChapterReadingService chapterReading,
        IChapterPaginationService pagination,
        IWalletService wallet,
        ILocalLibraryStore library,
        IWatermarkService watermark,
        IAuthSessionService authSession,
        IScreenProtectionService screenProtection,
        IImmersiveModeService immersiveMode,
        IJalriTiaApiClient api,
        INavigationService navigation,
        IHapticFeedbackService haptics,
        IPreferencesStore preferences)
    {
        _chapterReading = chapterReading;
        _pagination = pagination;
        _wallet = wallet;
        _library = library;
        _watermark = watermark;
        _authSession = authSession;
        _screenProtection = screenProtection;
        _immersiveMode = immersiveMode;
        _api = api;
        _navigation = navigation;
        _haptics = haptics;
        _preferences = preferences;

        Settings = LoadSettings();
    }

    public bool IsNavigateTabActive => ActiveBottomBarTab == ReaderBottomBarTab.Navigate;
    public bool IsDisplayTabActive => ActiveBottomBarTab == ReaderBottomBarTab.Display;
    public bool IsTypographyTabActive => ActiveBottomBarTab == ReaderBottomBarTab.Typography;
    public bool IsMoreTabActive => ActiveBottomBarTab == ReaderBottomBarTab.More;

    public List<ReaderGradientPreset> GradientPresets { get; } = ReaderGradientPreset.BuildDefaults();

    [ObservableProperty]
    private string customBackgroundHexInput = string.Empty;

    [ObservableProperty]
    private string customTextHexInput = string.Empty;

    [ObservableProperty]
    private ObservableCollection<ReaderParagraphItem> paragraphs = new();

    // Chapter-list bottom sheet overlay
    [ObservableProperty]
    private bool isChapterListOpen;

    [ObservableProperty]
    private bool isChapterListLoading;

    public ObservableCollection<ChapterSummaryVm> ChapterListItems { get; } = new();

    // Whole-book unlock/download bulk actions (chapter-list sheet)
    [ObservableProperty]
    private bool isBulkActionBusy;

    [ObservableProperty]
    private string? bulkActionStatusText;

    // Per-chapter content password lock prompt
    [ObservableProperty]
    private bool isPasswordLockPromptVisible;

    [ObservableProperty]
    private string passwordLockInput = string.Empty;

    [ObservableProperty]
    private string? passwordLockErrorMessage;

    [ObservableProperty]
    private bool isVerifyingPasswordLock;

    [ObservableProperty]
    private bool hasContentLock;

    [ObservableProperty]
    private bool isManageLockSheetOpen;

    [ObservableProperty]
    private string newLockPasswordInput = string.Empty;

    [ObservableProperty]
    private string? manageLockErrorMessage;

    [ObservableProperty]
    private bool isSavingLock;

    // Static so all ReaderViewModel instances share a single session-wide cache of the
    // reader's content locks — SetContentLock/RemoveContentLock clear it the moment a
    // lock changes.
    private static ContentLocksVm? _cachedContentLocks;

    // Reader-review bottom-sheet overlay
    [ObservableProperty]
    private bool isReviewSheetOpen;

    // 0 = unset (no star tapped yet); otherwise 1-5
    [ObservableProperty]
    private int reviewRatingInput;

    [ObservableProperty]
    private string reviewTextInput = string.Empty;

    [ObservableProperty]
    private bool reviewBusy;

    [ObservableProperty]
    private string reviewErrorMessage = string.Empty;

    // A book is rateable once its last chapter is reached — the chapter with no next
    // chapter counts as "finished".
    public bool CanRateBook => !NextChapterId.HasValue;

    // Opens the reader-review sheet — checks for an existing review to prefill first.
    [RelayCommand]
    private async Task OpenReviewSheetAsync()
    {
        ReviewErrorMessage = string.Empty;
        IsReviewSheetOpen = true;

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            return;
        }

        try
        {
            var result = await _api.GetMyTitleReviewAsync(_titleId, accessToken);
            if (result.ResponseCode == "00" && result.Response is not null)
            {
                ReviewRatingInput = result.Response.Rating;
                ReviewTextInput = result.Response.ReviewText ?? string.Empty;
            }
            else
            {
                ReviewRatingInput = 0;
                ReviewTextInput = string.Empty;
            }
        }
        catch (Exception ex)
        {
            // Not critical — the user can still submit a fresh review.
            Log.Error(ex, "ReaderViewModel.OpenReviewSheetAsync failed to load existing review for title {TitleId}", _titleId);
        }
    }

    [RelayCommand]
    private void CloseReviewSheet()
    {
        IsReviewSheetOpen = false;
    }

    [RelayCommand]
    private void SetReviewRating(string rating)
    {
        if (int.TryParse(rating, out var value))
        {
            ReviewRatingInput = value;
        }
    }

    [RelayCommand]
    private async Task SubmitReviewAsync()
    {
        if (ReviewRatingInput is < 1 or > 5)
        {
            ReviewErrorMessage = "Pick a star rating first.";
            return;
        }

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            ReviewErrorMessage = "Please sign in again.";
            return;
        }

        ReviewBusy = true;
        ReviewErrorMessage = string.Empty;

        try
        {
            var result = await _api.SubmitTitleReviewAsync(new SubmitTitleReviewViewModel
            {
                TitleId = _titleId,
                Rating = ReviewRatingInput,
                ReviewText = string.IsNullOrWhiteSpace(ReviewTextInput) ? null : ReviewTextInput
            }, accessToken);

            if (result.ResponseCode == "00")
            {
                IsReviewSheetOpen = false;
            }
            else
            {
                ReviewErrorMessage = result.ResponseMessage ?? "Could not submit your review.";
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ReaderViewModel.SubmitReviewAsync failed for title {TitleId}", _titleId);
            ReviewErrorMessage = "Could not submit your review.";
        }
        finally
        {
            ReviewBusy = false;
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("chapterId", out var chapterIdValue))
        {
            ChapterId = Convert.ToInt64(chapterIdValue);
        }

        if (query.TryGetValue("titleId", out var titleIdValue))
        {
            _titleId = Convert.ToInt64(titleIdValue);
        }

        if (query.TryGetValue("editionId", out var editionIdValue))
        {
            _editionId = Convert.ToInt64(editionIdValue);
        }

        if (query.TryGetValue("chapterIndex", out var chapterIndexValue))
        {
            _chapterIndex = Convert.ToInt32(chapterIndexValue);
        }

        if (query.TryGetValue("titleName", out var titleNameValue) && titleNameValue is string titleNameText)
        {
            Title = titleNameText;
        }

        if (query.TryGetValue("titleSlug", out var titleSlugValue) && titleSlugValue is string titleSlugText)
        {
            TitleSlug = titleSlugText;
        }

        if (query.TryGetValue("editionFormat", out var editionFormatValue) && editionFormatValue is string editionFormatText)
        {
            _isSerializedEdition = editionFormatText.Equals("Serialized", StringComparison.OrdinalIgnoreCase);
        }

        Log.Information("ReaderViewModel.ApplyQueryAttributes: ChapterId={ChapterId} TitleId={TitleId} EditionId={EditionId} ChapterIndex={ChapterIndex} Title=\"{Title}\" TitleSlug={TitleSlug} IsSerializedEdition={IsSerializedEdition}",
            ChapterId, _titleId, _editionId, _chapterIndex, Title, TitleSlug, _isSerializedEdition);
        _ = RunBusyAsync(LoadChapterAsync);
    }

    public void OnAppearing()
    {
        _screenProtection.Enable();
        _immersiveMode.EnterFullScreen();

        if (_authSession.CurrentSession is not null)
        {
            WatermarkText = _watermark.BuildVisibleWatermarkText(_authSession.CurrentSession);
        }
    }

    public void OnDisappearing()
    {
        _screenProtection.Disable();
        _immersiveMode.ExitFullScreen();
        SaveScrollProgress();
    }

    // Called by the reading surface with the 0-1 progress; the captured value is saved
    // on disappear.
    public void UpdateScrollProgress(double fraction)
    {
        ScrollProgressFraction = Math.Clamp(fraction, 0, 1);
    }

    private void SaveScrollProgress()
    {
        if (ChapterId == 0 || IsLocked)
        {
            return;
        }

        _ = _library.UpdateScrollProgressAsync(ChapterId, ScrollProgressFraction);
        _ = PushReadingProgressToServerAsync(ChapterId, ScrollProgressFraction, lastReadPageIndex: 0, lastReadPageCount: 0);
    }

    private ReadingSettings LoadSettings()
    {
        var loaded = new ReadingSettings
        {
            FontSize = _preferences.Get("reader.fontSize", 18d),
            Theme = Enum.TryParse<ReaderTheme>(_preferences.Get("reader.theme", ReaderTheme.Light.ToString()), out var theme)
                ? theme
                : ReaderTheme.Light,
            LineSpacingMultiplier = _preferences.Get("reader.lineSpacing", 1.4),
            FontFamily = _preferences.Get("reader.fontFamily", "Literata"),
            CustomBackgroundHex = _preferences.Get("reader.customBackgroundHex", string.Empty),
            CustomGradientStartHex = _preferences.Get("reader.customGradientStartHex", string.Empty),
            CustomGradientEndHex = _preferences.Get("reader.customGradientEndHex", string.Empty),
            CustomTextHex = _preferences.Get("reader.customTextHex", string.Empty)
        };

        CustomBackgroundHexInput = loaded.CustomBackgroundHex;
        CustomTextHexInput = loaded.CustomTextHex;
        return loaded;
    }

    private void SaveSettings()
    {
        _preferences.Set("reader.fontSize", Settings.FontSize);
        _preferences.Set("reader.theme", Settings.Theme.ToString());
        _preferences.Set("reader.lineSpacing", Settings.LineSpacingMultiplier);
        _preferences.Set("reader.fontFamily", Settings.FontFamily);
        _preferences.Set("reader.customBackgroundHex", Settings.CustomBackgroundHex);
        _preferences.Set("reader.customGradientStartHex", Settings.CustomGradientStartHex);
        _preferences.Set("reader.customGradientEndHex", Settings.CustomGradientEndHex);
        _preferences.Set("reader.customTextHex", Settings.CustomTextHex);
    }

    public void Dispose()
    {
        _screenProtection.Disable();
        _immersiveMode.ExitFullScreen();

        GC.SuppressFinalize(this);
    }
}

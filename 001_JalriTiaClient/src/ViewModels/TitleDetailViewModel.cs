/*
 * Drives the book detail screen. Navigation passes in a slug, which loads the title and its
 * editions; for a signed-in reader it also loads the wishlist flag, which editions they own whole
 * and their reading progress, then the first page of reviews. The selected edition is the hub that
 * most commands and computed flags read, and changing it or the title details raises change
 * notifications for the derived properties. Buying either grants the edition at once or opens an
 * external checkout whose outcome is polled in the background under a cancellation source.
 * Successful purchases and review changes re-fetch the title details.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.Services;
using JalriTia.Client.Content;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.WishlistDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class TitleDetailViewModel(
    IJalriTiaApiClient api,
    IWalletService wallet,
    IAuthSessionService authSession,
    IHapticFeedbackService haptics,
    IUrlLauncherService urlLauncher,
    INavigationService navigation,
    ILocalLibraryStore library,
    IShareService share) : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Polling asks once every 4 seconds and gives up once 300 seconds have passed, which allows at
    /// most 75 status checks per checkout.
    /// </summary>
    private const int PaymentPollIntervalSeconds = 4;
    private const int PaymentPollTimeoutSeconds = 300;

    private readonly IJalriTiaApiClient _api = api;
    private readonly IWalletService _wallet = wallet;
    private readonly IAuthSessionService _authSession = authSession;
    private readonly IHapticFeedbackService _haptics = haptics;
    private readonly IUrlLauncherService _urlLauncher = urlLauncher;
    private readonly INavigationService _navigation = navigation;
    private readonly ILocalLibraryStore _library = library;
    private readonly IShareService _share = share;

    /// <summary>
    /// Shared by StartPolling and CloseResult, so that only one payment poll is live at a time and
    /// closing the result overlay stops it.
    /// </summary>
    private CancellationTokenSource? _paymentPollCts;

    /// <summary>
    /// Kept from the navigation query so that retry, refresh and share can still work before
    /// TitleDetails has loaded or after a load failed.
    /// </summary>
    private string _slug = string.Empty;
    /// <summary>
    /// Filled only for a signed-in reader with a successful entitlements call. It stays empty
    /// otherwise, so StartReadingAsync sends every non-serialized edition to the purchase flow.
    /// </summary>
    private HashSet<long> _ownedWholeEditionIds = [];
    /// <summary>
    /// Used only by StartReadingAsync to pick the chapter to resume. Each entry ties an edition to
    /// a chapter with a last-touched time.
    /// </summary>
    private List<ReadingProgressVm> _myReadingProgress = [];

    [ObservablePropertyAttribute]
    private TitleDetailsVm? titleDetails;

    [ObservablePropertyAttribute]
    private EditionSummaryVm? selectedEdition;

    [ObservablePropertyAttribute]
    private string? checkoutUrl;

    [ObservablePropertyAttribute]
    private bool isSynopsisExpanded;

    [ObservablePropertyAttribute]
    private bool isWishlisted;

    [ObservablePropertyAttribute]
    private bool wishlistBusy;

    [ObservablePropertyAttribute]
    private int reviewsTotalCount;

    [ObservablePropertyAttribute]
    private bool reviewsLoading;

    [ObservablePropertyAttribute]
    private bool linkShared;

    public ObservableCollection<TitleReviewListItemVm> Reviews { get; } = [];

    public bool HasReviews => Reviews.Count > 0;

    /// <summary>
    /// Depends on both ReviewsLoading and the collection, so the "no reviews" state stays hidden
    /// while a fetch is in flight. LoadReviewsAsync raises it by hand because it is computed.
    /// </summary>
    public bool HasNoReviewsYet => !ReviewsLoading && Reviews.Count == 0;

    // Editions get grouped by their Domain Group label so the view can render
    // the three edition kinds (Standalone / Serialized / BookSet) as distinct
    // sections.
    public ObservableCollection<EditionSummaryVm> StandaloneEditions { get; } = [];

    public ObservableCollection<EditionSummaryVm> SerializedEditions { get; } = [];

    public ObservableCollection<EditionSummaryVm> BookSetEditions { get; } = [];

    [ObservablePropertyAttribute]
    private int columnCount = 2;

    // Chapters of the edition opened in the chapter sheet, ordered by index.
    public ObservableCollection<ChapterSummaryVm> EditionChapterSheetChapters { get; } = [];

    [ObservablePropertyAttribute]
    private bool isEditionChapterSheetOpen;

    /// <summary>
    /// Counts free chapters in the selected edition only. With no edition selected it is zero, so
    /// HasFreeChapters is false too.
    /// </summary>
    public int FreeChapterCount
    {
        get
        {
            EditionSummaryVm? edition = SelectedEdition;
            return edition is null ? 0 : edition.Chapters.Count(c => c.IsFree);
        }
    }

    public bool HasFreeChapters => FreeChapterCount > 0;

    public bool HasMultipleEditions => (TitleDetails?.Editions.Count ?? 0) > 1;

    /// <summary>
    /// A missing edition falls back to a price of 1, so "no selection" counts as not free. Any
    /// price of 0 or less counts as free.
    /// </summary>
    public bool IsSelectedEditionFree => (SelectedEdition?.Price ?? 1) <= 0;

    public string BuyButtonLabel => IsSelectedEditionFree ? "Get for free" : "Buy this edition";

    /// <summary>
    /// Serialized editions are never offered as a whole-edition purchase. StartReadingAsync
    /// likewise lets them open chapters without buying.
    /// </summary>
    public bool CanBuySelectedEdition => SelectedEdition is not null && SelectedEdition.Group != "Serialized";

    // Uses the selected edition when it has chapters; otherwise falls back to
    // the only edition of a single-edition title, if that one has chapters.
    private EditionSummaryVm? ResolveStartReadingEdition()
    {
        // Example: if the selected edition has no chapters and the title has two editions, the
        // result is null. If the title has one edition with three chapters, that edition is
        // returned.
        if (SelectedEdition is { Chapters.Count: > 0 } selected) return selected;
        List<EditionSummaryVm>? editions = TitleDetails?.Editions;
        return editions is { Count: 1 } && editions[0].Chapters.Count > 0
            ? editions[0]
            : null;
    }

    // Publicly exposed so the view's hero CTA knows whether to even offer
    // "Start reading".
    public bool CanStartReading => ResolveStartReadingEdition() is not null;

    [RelayCommand]
    private void SelectEdition(EditionSummaryVm edition)
    {
        // Setting the property fires `OnSelectedEditionChanged` (declared by
        // the source generator), keeping everything downstream in sync with
        // whichever edition the user just tapped.
        SelectedEdition = edition;
    }

    [RelayCommand]
    private void OpenEditionChapters(EditionSummaryVm edition)
    {
        // Selecting the edition first keeps OpenChapterAsync, which reads SelectedEdition, pointed
        // at the edition whose chapters the sheet lists.
        SelectedEdition = edition;
        // The sheet collection is rebuilt from scratch on every open, so chapters from a
        // previously opened edition never linger.
        EditionChapterSheetChapters.Clear();
        foreach (ChapterSummaryVm chapter in edition.Chapters.OrderBy(c => c.Index))
        {
            EditionChapterSheetChapters.Add(chapter);
        }
        IsEditionChapterSheetOpen = true;
    }

    [RelayCommand]
    private void CloseEditionChapterSheet()
    {
        IsEditionChapterSheetOpen = false;
    }

    [RelayCommand]
    private void ToggleSynopsis() => IsSynopsisExpanded = !IsSynopsisExpanded;

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    public bool HasAuthorProfile => !string.IsNullOrEmpty(TitleDetails?.AuthorUsername);

    // Routes into the author's public profile screen. Needs the author's
    // username (not id) because the public profile page is slug-routed.
    // No-op when the title has no linked author profile.
    [RelayCommand]
    private async Task OpenAuthorProfileAsync()
    {
        // The null check here also lets the compiler accept the dereference of TitleDetails in the
        // dictionary below.
        if (string.IsNullOrEmpty(TitleDetails?.AuthorUsername)) return;
        await _navigation.GoToAsync("author", new Dictionary<string, object>
        {
            ["username"] = TitleDetails.AuthorUsername
        });
    }

    [RelayCommand]
    private async Task OpenChapterAsync(ChapterSummaryVm chapter)
    {
        // Both the title and the edition feed the route parameters, so without either there is
        // nothing to navigate with.
        if (TitleDetails is null || SelectedEdition is null) return;

        // The reader route depends on the edition's format.
        string route = ChapterRouteResolver.ResolveReaderRoute(SelectedEdition.Format);

        await _navigation.GoToAsync(route, new Dictionary<string, object>
        {
            ["chapterId"] = chapter.Id,
            ["titleId"] = TitleDetails.Id,
            ["editionId"] = SelectedEdition.Id,
            ["chapterIndex"] = chapter.Index,
            ["titleName"] = TitleDetails.Name,
            ["titleSlug"] = TitleDetails.Slug,
            ["editionFormat"] = SelectedEdition.Format
        });
    }

    [RelayCommand]
    private async Task StartReadingAsync()
    {
        // Uses the same resolution as CanStartReading, so the command does nothing exactly when
        // the view would not offer it.
        EditionSummaryVm? edition = ResolveStartReadingEdition();
        if (edition is null) return;

        // Setting this before branching matters, because StartPurchaseAsync and OpenChapterAsync
        // both act on SelectedEdition rather than on a parameter.
        SelectedEdition = edition;

        // Non-serialized editions the reader doesn't own as a whole go through
        // the purchase flow first; the rest open a chapter below.
        if (edition.Group != "Serialized" && !_ownedWholeEditionIds.Contains(edition.Id))
        {
            await StartPurchaseAsync();
            return;
        }

        // Resume at the most recently read chapter of this edition, falling
        // back to its first chapter.
        long? resumeChapterId = _myReadingProgress
            .Where(p => p.EditionId == edition.Id)
            .OrderByDescending(p => p.LastTouchedAtUtc)
            .Select(p => (long?)p.ChapterId)
            .FirstOrDefault();

        ChapterSummaryVm? chapter = resumeChapterId.HasValue
            ? edition.Chapters.FirstOrDefault(c => c.Id == resumeChapterId.Value)
            : null;
        // Example: progress points at chapter 42, but that chapter is absent from the edition's
        // list. Resume then falls back to the lowest-index chapter. An edition with no chapters
        // stops here.
        chapter ??= edition.Chapters.OrderBy(c => c.Index).FirstOrDefault();
        if (chapter is null) return;

        await OpenChapterAsync(chapter);
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Log.Information("TitleDetailViewModel.ApplyQueryAttributes: called with {KeyCount} query key(s): {Keys}",
            query.Count,
            string.Join(", ", query.Keys));

        // Only a string value under "slug" triggers a load; any other type is treated as missing.
        if (query.TryGetValue("slug", out object? raw) && raw is string slug)
        {
            _slug = slug;
            // The load is started without awaiting, so the navigation call returns at once while
            // RunBusyAsync tracks the work.
            RunBusyAsync(() => LoadAsync(slug));
        }
        else
        {
            Log.Warning("TitleDetailViewModel.ApplyQueryAttributes: no usable \"slug\" key found — TitleDetails will never load for this navigation");
        }
    }

    [RelayCommand]
    private async Task RetryLoadAsync()
    {
        if (string.IsNullOrEmpty(_slug)) return;
        await RunBusyAsync(() => LoadAsync(_slug));
    }

    private async Task LoadAsync(string slug)
    {
        try
        {
            GetTitleDetailsResponseDto result = await _api.GetTitleDetailsAsync(slug);
            // Only a "00" code with a non-null payload counts as success. Anything else shows the
            // server's message and leaves earlier state in place.
            if (result.ResponseCode != "00" || result.Response is null)
            {
                Log.Warning("TitleDetailViewModel.LoadAsync: GetTitleDetails failed for slug {Slug} — {Code} {Message}",
                    slug, result.ResponseCode, result.ResponseMessage);
                ErrorMessage = result.ResponseMessage;
                return;
            }

            Log.Information(
                "TitleDetailViewModel.LoadAsync: loaded slug {Slug} -> TitleId {TitleId} \"{TitleName}\", {EditionCount} edition(s)",
                slug, result.Response.Id, result.Response.Name, result.Response.Editions.Count);

            TitleDetails = result.Response;
            Title = TitleDetails.Name;
            // The first edition becomes the default selection, which also raises the
            // edition-dependent flags through OnSelectedEditionChanged. A title with no editions
            // leaves the selection null.
            SelectedEdition = TitleDetails.Editions.FirstOrDefault();

            // Wishlist state, owned editions and reading progress all need an
            // authenticated session; a signed-out reader skips them.
            string? accessToken = await _authSession.GetValidAccessTokenAsync();
            // The three calls below are independent: a failed response just leaves that piece at
            // its previous value. A thrown exception, however, skips the remaining calls and the
            // review load and falls through to the catch.
            if (accessToken is not null)
            {
                GetMyWishlistResponseDto wishlistResult = await _api.GetMyWishlistAsync(accessToken);
                if (wishlistResult.ResponseCode == "00"
                    && wishlistResult.Response is not null)
                {
                    IsWishlisted = wishlistResult.Response.Any(t => t.Id == TitleDetails.Id);
                }

                await LoadOwnedEditionsAsync(accessToken);

                GetMyReadingProgressResponseDto progressResult = await _api.GetMyReadingProgressAsync(accessToken);
                if (progressResult.ResponseCode == "00"
                    && progressResult.Response is not null)
                {
                    _myReadingProgress = progressResult.Response;
                }
            }

            // Reviews are fetched whether or not the reader is signed in, because
            // ListTitleReviewsAsync takes no token.
            await LoadReviewsAsync();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.LoadAsync failed for slug {Slug}", slug);
            ErrorMessage = "Could not load this title. Check your connection.";
        }
    }

    private async Task LoadReviewsAsync()
    {
        if (TitleDetails is null) return;

        ReviewsLoading = true;
        try
        {
            // Only the first page of 20 is loaded, so ReviewsTotalCount can exceed Reviews.Count.
            // For example, 57 reviews give 20 items and a total of 57.
            ListTitleReviewsResponseDto result = await _api.ListTitleReviewsAsync(TitleDetails.Id, 1, 20);
            // Clearing happens only after the call returns, so the old reviews stay visible while
            // the request is in flight.
            Reviews.Clear();
            if (result.ResponseCode == "00" && result.Response is not null)
            {
                foreach (TitleReviewListItemVm review in result.Response.Items)
                {
                    Reviews.Add(review);
                }
                ReviewsTotalCount = result.Response.TotalCount;
            }
            else
            {
                ReviewsTotalCount = 0;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.LoadReviewsAsync failed for title {TitleId}", TitleDetails.Id);
            Reviews.Clear();
            ReviewsTotalCount = 0;
        }
        finally
        {
            ReviewsLoading = false;
            // These two properties are computed from the collection and the loading flag. Without
            // raising them here, the view would keep its stale visibility.
            OnPropertyChanged(nameof(HasReviews));
            OnPropertyChanged(nameof(HasNoReviewsYet));
        }
    }

    // Opens the platform share sheet with this title's public deep link.
    // The user picks the app themselves, so there's no per-platform
    // special-casing here. No-ops when no link can be built.
    [RelayCommand]
    private async Task ShareAsync()
    {
        // Falls back to the navigation slug, so a share can still be built when details failed to
        // load.
        string? url = DeepLinkParser.BuildTitleUrl(TitleDetails?.Slug ?? _slug);
        if (url is null) return;

        try
        {
            // Falls back to the app name as the share subject when the title or its name is
            // missing or blank.
            string subject = string.IsNullOrWhiteSpace(TitleDetails?.Name) ? "JalriTia" : TitleDetails.Name;
            // Only a `true` return gives haptic feedback and flags the link
            // as shared; a `false` return stays silent.
            if (await _share.ShareLinkAsync(url, subject))
            {
                _haptics.Perform();
                LinkShared = true;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.ShareAsync failed");
        }
    }

    // Toggles this title's membership on the reader's wishlist.
    // `IsWishlisted` only changes once the backend reports success.
    [RelayCommand]
    private async Task ToggleWishlistAsync()
    {
        // The busy flag turns a second tap into a no-op while a request is in flight, so add and
        // remove can't race.
        if (TitleDetails is null || WishlistBusy) return;

        WishlistBusy = true;
        try
        {
            string? accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            // The current flag decides between remove and add. A non-"00" response leaves the flag
            // as it was, with no message shown.
            if (IsWishlisted)
            {
                var result = await _api.RemoveFromWishlistAsync(
                    new RemoveFromWishlistViewModel { TitleId = TitleDetails.Id },
                    accessToken);
                if (result.ResponseCode == "00")
                {
                    IsWishlisted = false;
                    _haptics.Perform();
                }
            }
            else
            {
                var result = await _api.AddToWishlistAsync(
                    new AddToWishlistViewModel { TitleId = TitleDetails.Id },
                    accessToken);
                if (result.ResponseCode == "00")
                {
                    IsWishlisted = true;
                    _haptics.Perform();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.ToggleWishlistAsync failed");
        }
        finally
        {
            WishlistBusy = false;
        }
    }

    // Re-fetches title details so the view reflects the latest state of the
    // title after a purchase or review change.
    private async Task RefreshOwnershipAsync()
    {
        if (string.IsNullOrEmpty(_slug)) return;

        // TitleDetails is replaced, which through OnTitleDetailsChanged rebuilds the edition
        // sections and raises the title-level flags; the owned editions are re-read, so
        // StartReadingAsync opens an edition just granted or paid for.
        GetTitleDetailsResponseDto detailsResult = await _api.GetTitleDetailsAsync(_slug);
        if (detailsResult.ResponseCode == "00" && detailsResult.Response is not null)
        {
            TitleDetails = detailsResult.Response;
        }

        string? accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is not null) await LoadOwnedEditionsAsync(accessToken);
    }

    private async Task LoadOwnedEditionsAsync(string accessToken)
    {
        GetMyEntitlementsResponseDto entitlementsResult = await _api.GetMyEntitlementsAsync(accessToken);
        if (entitlementsResult.ResponseCode == "00"
            && entitlementsResult.Response is not null)
        {
            _ownedWholeEditionIds = entitlementsResult.Response
                .Where(e => e.OwnsWholeEdition)
                .Select(e => e.EditionId)
                .ToHashSet();
        }
    }

    // Adds the first chapter of the selected edition to the local library
    // once a purchase or free grant has gone through.
    private async Task AddPurchasedEditionToLibraryAsync()
    {
        if (TitleDetails is null || SelectedEdition is null) return;

        // Only the lowest-index chapter is recorded, so an edition with no chapters adds nothing
        // to the library.
        ChapterSummaryVm? chapter = SelectedEdition.Chapters.OrderBy(c => c.Index).FirstOrDefault();
        if (chapter is null) return;

        try
        {
            // A failure here is logged and swallowed, so a library write error never turns a
            // successful purchase into an error state.
            await _library.UpsertAsync(new LocalLibraryEntry
            {
                ChapterId = chapter.Id,
                TitleId = TitleDetails.Id,
                TitleSlug = TitleDetails.Slug,
                TitleName = TitleDetails.Name,
                EditionId = SelectedEdition.Id,
                ChapterIndex = chapter.Index,
                ChapterTitle = chapter.Title,
                EditionFormat = SelectedEdition.Format,
                IsFree = chapter.IsFree,
                LastTouchedAtUtc = DateTime.UtcNow
            });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.AddPurchasedEditionToLibraryAsync failed for edition {EditionId}",
                SelectedEdition.Id);
        }
    }

    /// <summary>
    /// Same list the currency picker binds to. The selected option below starts at its first entry.
    /// </summary>
    public List<CurrencyOption> Currencies => SupportedCurrencies.All;

    [ObservablePropertyAttribute]
    private CurrencyOption? selectedCurrencyOption = SupportedCurrencies.All[0];

    [ObservablePropertyAttribute]
    private string purchaseErrorMessage = string.Empty;

    [ObservablePropertyAttribute]
    private bool isPurchaseSheetOpen;

    [ObservablePropertyAttribute]
    private PurchaseResultState resultState = PurchaseResultState.None;

    [ObservablePropertyAttribute]
    private bool waitingTimedOut;

    [RelayCommand]
    private async Task StartPurchaseAsync()
    {
        if (SelectedEdition is null) return;

        // Free editions skip the currency picker and the Flutterwave leg
        // entirely  -  nothing to pay, so there's no point making the reader
        // pick a currency first.
        if (IsSelectedEditionFree)
        {
            await BuyEditionAsync();
            return;
        }

        // Resetting the error and result state before opening the sheet means a previous failure
        // isn't shown on the fresh sheet.
        PurchaseErrorMessage = string.Empty;
        ResultState = PurchaseResultState.None;
        IsPurchaseSheetOpen = true;
    }

    [RelayCommand]
    private async Task BuyEditionAsync()
    {
        if (SelectedEdition is null) return;

        await RunBusyAsync(async () =>
        {
            PurchaseErrorMessage = string.Empty;
            // Free editions always send "NGN". Paid ones send the picked currency's code, falling
            // back to "NGN" when nothing is picked.
            string currency = IsSelectedEditionFree ? "NGN" : SelectedCurrencyOption?.Code ?? "NGN";
            CheckoutResult result = await _wallet.InitiateBookPurchaseAsync(SelectedEdition.Id, currency);

            if (!result.Success)
            {
                PurchaseErrorMessage = result.ErrorMessage ?? "Could not start purchase.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            // The sheet closes on every successful start, so the result overlay that ResultState
            // drives takes over from here.
            IsPurchaseSheetOpen = false;

            // The wallet reports the edition as already granted, so there is nothing to pay.
            // Details are refreshed and the edition is added to the library straight away.
            if (result.AlreadyGranted)
            {
                ResultState = PurchaseResultState.FreeGranted;
                await RefreshOwnershipAsync();
                await AddPurchasedEditionToLibraryAsync();
            }
            else if (!string.IsNullOrEmpty(result.CheckoutUrl) && !string.IsNullOrEmpty(result.TxRef))
            {
                // Polling starts before the checkout URL is set, and setting the URL is what
                // launches the browser through OnCheckoutUrlChanged.
                ResultState = PurchaseResultState.WaitingConfirmation;
                StartPolling(result.TxRef);
                CheckoutUrl = result.CheckoutUrl;
            }
            else
            {
                PurchaseErrorMessage = "Could not start purchase.";
                ResultState = PurchaseResultState.Error;
            }
        });
    }

    // Mutually-exclusive computed flags so the view can target a single state
    // per overlay with a plain IsVisible binding.
    public bool IsResultOpen => ResultState != PurchaseResultState.None;

    public bool IsFreeGrantedResult => ResultState == PurchaseResultState.FreeGranted;

    public bool IsWaitingConfirmationResult => ResultState == PurchaseResultState.WaitingConfirmation;

    public bool IsCompletedResult => ResultState == PurchaseResultState.Completed;

    public bool IsPaymentFailedResult => ResultState == PurchaseResultState.PaymentFailed;

    public bool IsErrorResult => ResultState == PurchaseResultState.Error;

    partial void OnTitleDetailsChanged(TitleDetailsVm? value)
    {
        OnPropertyChanged(nameof(HasMultipleEditions));
        OnPropertyChanged(nameof(CanStartReading));
        OnPropertyChanged(nameof(HasAuthorProfile));

        // The sections are cleared before the null check, so setting TitleDetails to null also
        // empties all three lists.
        StandaloneEditions.Clear();
        SerializedEditions.Clear();
        BookSetEditions.Clear();

        if (value is null) return;

        foreach (EditionSummaryVm edition in value.Editions)
        {
            // Any group label other than "Serialized" or "BookSet" falls into the standalone
            // section, so every edition lands in exactly one list.
            ObservableCollection<EditionSummaryVm> target = edition.Group switch
            {
                "Serialized" => SerializedEditions,
                "BookSet" => BookSetEditions,
                _ => StandaloneEditions
            };
            target.Add(edition);
        }
    }

    partial void OnSelectedEditionChanged(EditionSummaryVm? value)
    {
        // Every edition-dependent computed property is raised here. A new one that reads
        // SelectedEdition needs to be added to this list, or the view won't update.
        OnPropertyChanged(nameof(FreeChapterCount));
        OnPropertyChanged(nameof(HasFreeChapters));
        OnPropertyChanged(nameof(IsSelectedEditionFree));
        OnPropertyChanged(nameof(BuyButtonLabel));
        OnPropertyChanged(nameof(CanBuySelectedEdition));
        OnPropertyChanged(nameof(CanStartReading));
    }

    partial void OnCheckoutUrlChanged(string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            // Fires whenever the property changes to a non-blank value. The returned task is not
            // awaited.
            _urlLauncher.OpenAsync(value);
        }
    }

    partial void OnResultStateChanged(PurchaseResultState value)
    {
        // ResultState holds a single value, so at most one of the result flags below is true at a
        // time, and IsResultOpen covers any state other than None.
        OnPropertyChanged(nameof(IsResultOpen));
        OnPropertyChanged(nameof(IsFreeGrantedResult));
        OnPropertyChanged(nameof(IsWaitingConfirmationResult));
        OnPropertyChanged(nameof(IsCompletedResult));
        OnPropertyChanged(nameof(IsPaymentFailedResult));
        OnPropertyChanged(nameof(IsErrorResult));
    }

    private void StartPolling(string txRef)
    {
        // Cancelling the previous source first stops an older poll before the new one starts. The
        // new token then belongs only to this transaction reference.
        _paymentPollCts?.Cancel();
        _paymentPollCts = new CancellationTokenSource();
        WaitingTimedOut = false;
        // The poll runs in the background and is not awaited. It reports its outcome only through
        // ResultState and WaitingTimedOut.
        _ = PollPaymentStatusAsync(txRef, _paymentPollCts.Token);
    }

    private async Task PollPaymentStatusAsync(string txRef, CancellationToken cancellationToken)
    {
        int elapsedSeconds = 0;
        try
        {
            using PeriodicTimer timer = new(TimeSpan.FromSeconds(PaymentPollIntervalSeconds));
            // The first status check comes one interval after the start, not immediately.
            // Cancelling the token ends the wait with an OperationCanceledException.
            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                elapsedSeconds += PaymentPollIntervalSeconds;
                string status = await _wallet.GetPaymentStatusAsync(txRef);
                cancellationToken.ThrowIfCancellationRequested();

                // Only the exact strings "completed" and "failed" end the poll early. Any other
                // status keeps it going until the timeout.
                if (status == "completed")
                {
                    ResultState = PurchaseResultState.Completed;
                    await RefreshOwnershipAsync();
                    await AddPurchasedEditionToLibraryAsync();
                    return;
                }
                if (status == "failed")
                {
                    ResultState = PurchaseResultState.PaymentFailed;
                    return;
                }
                // Example: after the 75th check, elapsed reaches 300 and polling stops.
                // ResultState stays WaitingConfirmation, and only WaitingTimedOut changes.
                if (elapsedSeconds >= PaymentPollTimeoutSeconds)
                {
                    WaitingTimedOut = true;
                    return;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Polling was cancelled before a final verdict.
        }
    }

    [RelayCommand]
    private void CloseResult()
    {
        // Closing the overlay also stops any poll in progress, so a late "completed" can't reopen
        // the result.
        _paymentPollCts?.Cancel();
        ResultState = PurchaseResultState.None;
    }

    [RelayCommand]
    private void ClosePurchaseSheet()
    {
        // Unlike CloseResult, this leaves any running poll alone.
        IsPurchaseSheetOpen = false;
    }

    [ObservablePropertyAttribute]
    private bool isReviewSheetOpen;

    [ObservablePropertyAttribute]
    private int reviewRatingInput;

    [ObservablePropertyAttribute]
    private string reviewTextInput = string.Empty;

    [ObservablePropertyAttribute]
    private bool hasExistingReview;

    [ObservablePropertyAttribute]
    private bool reviewBusy;

    [ObservablePropertyAttribute]
    private string reviewErrorMessage = string.Empty;

    [RelayCommand]
    private async Task OpenReviewSheetAsync()
    {
        if (TitleDetails is null) return;

        ReviewErrorMessage = string.Empty;
        // The sheet opens before the existing review is fetched. A signed-out reader or a failed
        // fetch leaves whatever inputs were there before.
        IsReviewSheetOpen = true;

        string? accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null) return;

        try
        {
            GetMyTitleReviewResponseDto result = await _api.GetMyTitleReviewAsync(TitleDetails.Id, accessToken);
            // A non-"00" code or an empty payload is treated as "no review yet", which resets the
            // inputs to a blank form.
            if (result.ResponseCode == "00" && result.Response is not null)
            {
                ReviewRatingInput = result.Response.Rating;
                ReviewTextInput = result.Response.ReviewText ?? string.Empty;
                HasExistingReview = true;
            }
            else
            {
                ReviewRatingInput = 0;
                ReviewTextInput = string.Empty;
                HasExistingReview = false;
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.OpenReviewSheetAsync failed to load existing review for title {TitleId}", TitleDetails.Id);
        }
    }

    [RelayCommand]
    private void CloseReviewSheet()
    {
        IsReviewSheetOpen = false;
    }

    [RelayCommand]
    private void SetReviewRating(string? rating)
    {
        // The rating arrives as a string command parameter. Non-numeric input is ignored, and a
        // value such as "3" sets the rating to 3. The range check happens only at submit.
        if (int.TryParse(rating, out int parsed))
        {
            ReviewRatingInput = parsed;
        }
    }

    [RelayCommand]
    private async Task SubmitReviewAsync()
    {
        if (TitleDetails is null) return;

        // Zero is the "no rating picked" value that the open and delete paths reset to, so it is
        // rejected here along with anything above 5.
        if (ReviewRatingInput < 1 || ReviewRatingInput > 5)
        {
            ReviewErrorMessage = "Pick a star rating first.";
            return;
        }

        string? accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            ReviewErrorMessage = "Please sign in again.";
            return;
        }

        ReviewBusy = true;
        ReviewErrorMessage = string.Empty;
        try
        {
            SubmitTitleReviewResponseDto result = await _api.SubmitTitleReviewAsync(
                new SubmitTitleReviewViewModel
                {
                    TitleId = TitleDetails.Id,
                    Rating = ReviewRatingInput,
                    ReviewText = string.IsNullOrWhiteSpace(ReviewTextInput) ? null : ReviewTextInput
                },
                accessToken);

            if (result.ResponseCode == "00")
            {
                IsReviewSheetOpen = false;
                // Details are re-fetched before the review list reloads.
                await RefreshOwnershipAsync();
                await LoadReviewsAsync();
            }
            else
            {
                ReviewErrorMessage = result.ResponseMessage ?? "Could not submit your review.";
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.SubmitReviewAsync failed for title {TitleId}", TitleDetails.Id);
            ReviewErrorMessage = "Could not submit your review.";
        }
        finally
        {
            ReviewBusy = false;
        }
    }

    [RelayCommand]
    private async Task DeleteReviewAsync()
    {
        if (TitleDetails is null) return;
        string? accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null) return;

        ReviewBusy = true;
        try
        {
            var result = await _api.DeleteTitleReviewAsync(TitleDetails.Id, accessToken);
            // Any code other than "00" leaves the sheet and its inputs as they are, with no
            // message shown.
            if (result.ResponseCode == "00")
            {
                IsReviewSheetOpen = false;
                ReviewRatingInput = 0;
                ReviewTextInput = string.Empty;
                HasExistingReview = false;
                await RefreshOwnershipAsync();
                await LoadReviewsAsync();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "TitleDetailViewModel.DeleteReviewAsync failed for title {TitleId}", TitleDetails.Id);
        }
        finally
        {
            ReviewBusy = false;
        }
    }
}

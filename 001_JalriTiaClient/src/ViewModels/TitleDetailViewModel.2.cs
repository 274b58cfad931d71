/*
 * Drives one title's detail page. A slug arriving through query attributes starts a load of the
 * title. If an access token is available, the load also fetches the reader's wishlist,
 * whole-edition entitlements and reading progress, and finally the first page of reviews.
 * Assigning TitleDetails regroups the editions into three collections, and assigning
 * SelectedEdition re-raises the price, buy and reading flags the view binds to. Start reading
 * either resumes a chapter or sends an unowned whole edition into the purchase flow, which grants
 * at once or opens a checkout URL and polls the payment until it completes, fails, times out or is
 * cancelled.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.Services;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos;
using JalriTia.Domain.Dtos.BaseModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.WishlistDtos;
using JalriTia.Domain.Models.BaseModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace JalriTia.Client.ViewModels;

public partial class TitleDetailViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// All collaborators are constructor-injected and never reassigned; none of them is
    /// null-checked here.
    /// </summary>
    private readonly IJalriTiaApiClient _api;
    private readonly IWalletService _wallet;
    private readonly IAuthSessionService _authSession;
    private readonly IHapticFeedbackService _haptics;
    private readonly IUrlLauncherService _urlLauncher;
    private readonly INavigationService _navigation;
    private readonly ILocalLibraryStore _library;

    /// <summary>Route slug held from the last successful query-attribute handoff so
    /// <see cref="RetryLoadCommand"/> can re-run the load the same way, without
    /// needing the caller to re-navigate.</summary>
    private string _slug = string.Empty;

    /// <summary>
    /// Edition ids the reader owns outright, rebuilt from entitlements in LoadAsync.
    /// StartReadingAsync sends any non-serialized edition missing from this set to purchase.
    /// Without a token or after a failed call it keeps its earlier value, which is empty on a first
    /// load.
    /// </summary>
    private HashSet<long> _ownedWholeEditionIds = new();
    /// <summary>
    /// Progress rows from the last successful fetch; StartReadingAsync picks the most recently
    /// touched row of an edition to choose the resume chapter.
    /// </summary>
    private List<ReadingProgressVm> _myReadingProgress = new();

    /// <summary>
    /// Replaced by every StartPolling call and cancelled by CloseResult, so only the newest poll
    /// holds an uncancelled token.
    /// </summary>
    private CancellationTokenSource? _paymentPollCts;

    /// <summary>
    /// 300 / 4 gives 75 ticks before WaitingTimedOut is raised; the budget counts ticks times 4,
    /// not measured time.
    /// </summary>
    private const int PaymentPollIntervalSeconds = 4;
    private const int PaymentPollTimeoutSeconds = 300;

    public TitleDetailViewModel(
        IJalriTiaApiClient api,
        IWalletService wallet,
        IAuthSessionService authSession,
        IHapticFeedbackService haptics,
        IUrlLauncherService urlLauncher,
        INavigationService navigation,
        ILocalLibraryStore library)
    {
        _api = api;
        _wallet = wallet;
        _authSession = authSession;
        _haptics = haptics;
        _urlLauncher = urlLauncher;
        _navigation = navigation;
        _library = library;
    }

    // --- Detail ---

    [ObservableProperty]
    private TitleDetailsVm? titleDetails;

    /// <summary>
    /// The edition that buying, free-chapter counts and chapter opening act on; LoadAsync sets it
    /// to the first edition, or null when there are none.
    /// </summary>
    [ObservableProperty]
    private EditionSummaryVm? selectedEdition;

    /// <summary>
    /// Setting a non-blank value opens it through the URL launcher in OnCheckoutUrlChanged, and
    /// BuyEditionAsync assigns it only after polling has started.
    /// </summary>
    [ObservableProperty]
    private string? checkoutUrl;

    [ObservableProperty]
    private bool isSynopsisExpanded;

    [ObservableProperty]
    private bool isWishlisted;

    /// <summary>
    /// Guards ToggleWishlistAsync against overlapping requests.
    /// </summary>
    [ObservableProperty]
    private bool wishlistBusy;

    // --- Reviews ---

    public ObservableCollection<TitleReviewListItemVm> Reviews { get; } = new();

    /// <summary>
    /// Comes from the server and can exceed Reviews.Count, because only the first page of 20 is
    /// fetched.
    /// </summary>
    [ObservableProperty]
    private int reviewsTotalCount;

    /// <summary>
    /// HasNoReviewsYet depends on this flag but is re-raised only in LoadReviewsAsync's finally
    /// block.
    /// </summary>
    [ObservableProperty]
    private bool reviewsLoading;

    // --- Edition format groups (Standalone / Serialized / BookSet) + container layout ---

    public ObservableCollection<EditionSummaryVm> StandaloneEditions { get; } = new();
    public ObservableCollection<EditionSummaryVm> SerializedEditions { get; } = new();
    public ObservableCollection<EditionSummaryVm> BookSetEditions { get; } = new();

    [ObservableProperty]
    private int columnCount = 2;

    // --- Edition chapter sheet (serialized editions) ---

    public ObservableCollection<ChapterSummaryVm> EditionChapterSheetChapters { get; } = new();

    [ObservableProperty]
    private bool isEditionChapterSheetOpen;

    // --- Purchase sheet ---

    [ObservableProperty]
    private bool isPurchaseSheetOpen;

    /// <summary>
    /// Defaults to the first supported currency; indexing All[0] throws if that list is empty.
    /// </summary>
    [ObservableProperty]
    private CurrencyOption selectedCurrencyOption = SupportedCurrencies.All[0];

    [ObservableProperty]
    private string purchaseErrorMessage = string.Empty;

    /// <summary>
    /// None means no result panel is open; OnResultStateChanged re-raises the six Is...Result flags
    /// derived from it.
    /// </summary>
    [ObservableProperty]
    private PurchaseResultState resultState;

    /// <summary>
    /// Set when the poll uses up its 300-second budget without a final status; ResultState stays
    /// WaitingConfirmation in that case.
    /// </summary>
    [ObservableProperty]
    private bool waitingTimedOut;

    // --- Review sheet ---

    [ObservableProperty]
    private bool isReviewSheetOpen;

    /// <summary>
    /// 0 means no rating has been picked; SubmitReviewAsync accepts only 1 to 5.
    /// </summary>
    [ObservableProperty]
    private int reviewRatingInput;

    [ObservableProperty]
    private string reviewTextInput = string.Empty;

    [ObservableProperty]
    private bool hasExistingReview;

    [ObservableProperty]
    private bool reviewBusy;

    [ObservableProperty]
    private string reviewErrorMessage = string.Empty;

    /// <summary>
    /// Both are computed from a collection that raises no property change for them, so
    /// LoadReviewsAsync re-raises both after every load.
    /// </summary>
    public bool HasReviews => Reviews.Count > 0;
    public bool HasNoReviewsYet => !ReviewsLoading && Reviews.Count == 0;

    /// <summary>
    /// Yields 0 when nothing is selected. For example, chapters marked free, free, paid give 2.
    /// </summary>
    public int FreeChapterCount => SelectedEdition?.Chapters.Count(c => c.IsFree) ?? 0;
    public bool HasFreeChapters => FreeChapterCount > 0;

    /// True when the title offers more than one edition.
    public bool HasMultipleEditions => TitleDetails?.Editions.Count > 1;

    /// <summary>
    /// A missing edition defaults to price 1, so having nothing selected counts as paid; a price of
    /// 0 or below counts as free.
    /// </summary>
    public bool IsSelectedEditionFree => (SelectedEdition?.Price ?? 1) <= 0;

    /// The label just tracks whether the selected edition costs anything.
    public string BuyButtonLabel => IsSelectedEditionFree ? "Get for free" : "Buy this edition";

    /// A serialized entry isn't bought as a whole edition, so the whole-edition
    /// Buy button isn't offered for it.
    public bool CanBuySelectedEdition => SelectedEdition is not null
        && SelectedEdition.Group != "Serialized";

    /// <summary>
    /// For example, a title with two editions and a selected edition that has no chapters yields
    /// null, so CanStartReading is false.
    /// </summary>
    private EditionSummaryVm? ResolveStartReadingEdition()
    {
        if (SelectedEdition is { Chapters.Count: > 0 } selected)
            return selected;

        // Nothing usable selected: fall back to the only edition when the title has exactly one.
        var editions = TitleDetails?.Editions;
        return editions is { Count: 1 } && editions[0].Chapters.Count > 0 ? editions[0] : null;
    }

    /// <summary>
    /// Depends on both TitleDetails and SelectedEdition, so both change handlers re-raise it.
    /// </summary>
    public bool CanStartReading => ResolveStartReadingEdition() is not null;

    [RelayCommand]
    private void SelectEdition(EditionSummaryVm edition)
    {
        // Assigning through the generated setter runs OnSelectedEditionChanged, which refreshes
        // the price and buy flags.
        SelectedEdition = edition;
    }

    /// Selects the entry and opens its per-chapter listing, ordered by chapter index.
    [RelayCommand]
    private void OpenEditionChapters(EditionSummaryVm edition)
    {
        SelectedEdition = edition;
        // Cleared first so reopening the sheet for another edition drops the previous edition's
        // chapters.
        EditionChapterSheetChapters.Clear();

        foreach (var chapter in edition.Chapters.OrderBy(c => c.Index))
            EditionChapterSheetChapters.Add(chapter);

        IsEditionChapterSheetOpen = true;
    }

    [RelayCommand]
    private void CloseEditionChapterSheet()
    {
        IsEditionChapterSheetOpen = false;
    }

    [RelayCommand]
    private void ToggleSynopsis()
    {
        IsSynopsisExpanded = !IsSynopsisExpanded;
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    /// False when the title has no author username to navigate to.
    public bool HasAuthorProfile => !string.IsNullOrEmpty(TitleDetails?.AuthorUsername);

    [RelayCommand]
    private async Task OpenAuthorProfileAsync()
    {
        var username = TitleDetails?.AuthorUsername;

        if (string.IsNullOrEmpty(username))
            return;

        // The empty-username check above means this never navigates with a missing username.
        await _navigation.GoToAsync("author", new Dictionary<string, object>
        {
            ["username"] = username
        });
    }

    /// Opens the reader for the chapter within the selected edition.
    [RelayCommand]
    private async Task OpenChapterAsync(ChapterSummaryVm chapter)
    {
        // The route and every parameter come from the loaded title and the selected edition, so
        // both must be present.
        if (TitleDetails is null || SelectedEdition is null)
            return;

        // The route is chosen from the edition's format rather than fixed.
        var route = ChapterRouteResolver.ResolveReaderRoute(SelectedEdition.Format);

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

    /// "Start reading" CTA: resumes the most recently read chapter of the edition
    /// (or its first chapter). A whole edition that isn't owned yet goes through
    /// the purchase flow instead.
    [RelayCommand]
    private async Task StartReadingAsync()
    {
        var edition = ResolveStartReadingEdition();

        if (edition is null)
            return;

        // Made the selection so that the purchase flow and OpenChapterAsync both act on the
        // resolved edition.
        SelectedEdition = edition;

        // Serialized editions skip the ownership check and always open a chapter. Any other
        // edition must appear in _ownedWholeEditionIds, which is empty on a first load without a
        // token, so such editions go to purchase.
        if (edition.Group != "Serialized" && !_ownedWholeEditionIds.Contains(edition.Id))
        {
            await StartPurchaseAsync();
            return;
        }

        // The cast to long? makes FirstOrDefault yield null rather than 0 when the edition has no
        // progress rows; the newest LastTouchedAtUtc wins.
        var resumeChapterId = _myReadingProgress
            .Where(p => p.EditionId == edition.Id)
            .OrderByDescending(p => p.LastTouchedAtUtc)
            .Select(p => (long?)p.ChapterId)
            .FirstOrDefault();

        var chapter = resumeChapterId is null
            ? null
            : edition.Chapters.FirstOrDefault(c => c.Id == resumeChapterId.Value);

        // A progress row whose chapter is no longer in the edition also falls back to the
        // lowest-index chapter.
        chapter ??= edition.Chapters.OrderBy(c => c.Index).FirstOrDefault();

        if (chapter is null)
            return;

        await OpenChapterAsync(chapter);
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Serilog.Log.Information(
            "TitleDetailViewModel.ApplyQueryAttributes: called with {KeyCount} query key(s): {Keys}",
            query.Count,
            string.Join(", ", query.Keys)
        );

        // Only a string under "slug" starts a load; a missing key or another value type leaves the
        // page unloaded.
        if (query.TryGetValue("slug", out var value) && value is string slug)
        {
            // Only the slug is kept; everything else (owned editions, reading
            // progress) is fetched in LoadAsync below.
            _slug = slug;
            // Not awaited because this method is synchronous; LoadAsync catches its own exceptions
            // and reports them through ErrorMessage.
            _ = RunBusyAsync(() => LoadAsync(slug));
        }
        else
        {
            Serilog.Log.Warning("TitleDetailViewModel.ApplyQueryAttributes: no usable \"slug\" key found — TitleDetails will never load for this navigation");
        }
    }

    /// Re-runs the same load <see cref="ApplyQueryAttributes"/> triggered, without
    /// needing the query handoff to happen again.
    [RelayCommand]
    private async Task RetryLoadAsync()
    {
        // There is nothing to retry until a slug has arrived through ApplyQueryAttributes.
        if (string.IsNullOrEmpty(_slug))
            return;

        await RunBusyAsync(() => LoadAsync(_slug));
    }

    private async Task LoadAsync(string slug)
    {
        try
        {
            var detailsResponse = await _api.GetTitleDetailsAsync(slug);

            // A code other than "00" or a null payload stops the load before anything is assigned,
            // so the per-user and review calls are skipped.
            if (detailsResponse.ResponseCode != "00" || detailsResponse.Response is null)
            {
                Serilog.Log.Warning("TitleDetailViewModel.LoadAsync: GetTitleDetails failed for slug {Slug} — {Code} {Message}", slug, detailsResponse.ResponseCode, detailsResponse.ResponseMessage);
                ErrorMessage = detailsResponse.ResponseMessage;
                return;
            }

            Serilog.Log.Information(
                "TitleDetailViewModel.LoadAsync: loaded slug {Slug} -> TitleId {TitleId} \"{TitleName}\", {EditionCount} edition(s)",
                slug, detailsResponse.Response.Id, detailsResponse.Response.Name, detailsResponse.Response.Editions.Count);

            // Assigning TitleDetails runs OnTitleDetailsChanged, which regroups the editions
            // before the first edition is selected.
            TitleDetails = detailsResponse.Response;
            Title = TitleDetails.Name;
            SelectedEdition = TitleDetails.Editions.FirstOrDefault();

            // Without a token the wishlist, entitlement and progress calls are skipped, and their
            // state keeps its earlier values.
            var token = await _authSession.GetValidAccessTokenAsync();

            if (token is not null)
            {
                var wishlistResponse = await _api.GetMyWishlistAsync(token);

                // Each per-user call updates its own state only on success, so one failed reply
                // does not block the others. A thrown exception, however, skips every later step,
                // reviews included.
                if (wishlistResponse.ResponseCode == "00" && wishlistResponse.Response is not null)
                    IsWishlisted = wishlistResponse.Response.Any(t => t.Id == TitleDetails.Id);

                await LoadOwnedEditionsAsync(token);

                var progressResponse = await _api.GetMyReadingProgressAsync(token);

                if (progressResponse.ResponseCode == "00" && progressResponse.Response is not null)
                    _myReadingProgress = progressResponse.Response;
            }

            // Runs last and only after the title has loaded, because the reviews are keyed by
            // TitleDetails.Id.
            await LoadReviewsAsync();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "TitleDetailViewModel.LoadAsync failed for slug {Slug}", slug);
            ErrorMessage = "Could not load this title. Check your connection.";
        }
    }

    private async Task LoadReviewsAsync()
    {
        if (TitleDetails is null)
            return;

        ReviewsLoading = true;

        try
        {
            // Only page 1 with 20 items is requested.
            var response = await _api.ListTitleReviewsAsync(TitleDetails.Id, page: 1, pageSize: 20);

            // Cleared only after the reply arrives, so the old list stays visible while the
            // request runs; a failed reply leaves the list empty.
            Reviews.Clear();

            if (response.ResponseCode == "00" && response.Response is not null)
            {
                foreach (var review in response.Response.Items)
                    Reviews.Add(review);

                ReviewsTotalCount = response.Response.TotalCount;
            }
            else
            {
                ReviewsTotalCount = 0;
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "TitleDetailViewModel.LoadReviewsAsync failed for title {TitleId}", TitleDetails.Id);
            Reviews.Clear();
            ReviewsTotalCount = 0;
        }
        finally
        {
            // Reset in finally so a failure never leaves the empty-state hidden; the two computed
            // flags are then re-raised by hand.
            ReviewsLoading = false;
            OnPropertyChanged(nameof(HasReviews));
            OnPropertyChanged(nameof(HasNoReviewsYet));
        }
    }

    [RelayCommand]
    private async Task ToggleWishlistAsync()
    {
        // Skipped while a toggle is in flight, so a double tap cannot send an add and a remove
        // together.
        if (TitleDetails is null || WishlistBusy)
            return;

        WishlistBusy = true;

        try
        {
            var token = await _authSession.GetValidAccessTokenAsync();

            if (token is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            // The current flag picks the call: a wishlisted title sends a remove, otherwise an
            // add. The flag flips and a haptic plays only on a "00" reply; other codes change
            // nothing and show no message.
            if (IsWishlisted)
            {
                var response = await _api.RemoveFromWishlistAsync(
                    new RemoveFromWishlistViewModel { TitleId = TitleDetails.Id },
                    token);

                if (response.ResponseCode == "00")
                {
                    IsWishlisted = false;
                    _haptics.Perform();
                }
            }
            else
            {
                var response = await _api.AddToWishlistAsync(
                    new AddToWishlistViewModel { TitleId = TitleDetails.Id },
                    token);

                if (response.ResponseCode == "00")
                {
                    IsWishlisted = true;
                    _haptics.Perform();
                }
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "TitleDetailViewModel.ToggleWishlistAsync failed");
        }
        finally
        {
            WishlistBusy = false;
        }
    }

    /// <summary>
    /// Re-fetches the title by the stored slug and replaces TitleDetails, which rebuilds the
    /// edition groups. A failed reply keeps the old details, and exceptions propagate to the
    /// caller. Whole-edition entitlements are re-fetched when a token is available; reading
    /// progress is not.
    /// </summary>
    private async Task RefreshOwnershipAsync()
    {
        if (string.IsNullOrEmpty(_slug))
            return;

        var response = await _api.GetTitleDetailsAsync(_slug);

        if (response.ResponseCode == "00" && response.Response is not null)
            TitleDetails = response.Response;

        var token = await _authSession.GetValidAccessTokenAsync();

        if (token is not null)
            await LoadOwnedEditionsAsync(token);
    }

    private async Task LoadOwnedEditionsAsync(string token)
    {
        var entitlementsResponse = await _api.GetMyEntitlementsAsync(token);

        if (entitlementsResponse.ResponseCode == "00" && entitlementsResponse.Response is not null)
        {
            // Keeps only whole-edition entitlements; the HashSet collapses duplicate
            // edition ids.
            _ownedWholeEditionIds = entitlementsResponse.Response
                .Where(e => e.OwnsWholeEdition)
                .Select(e => e.EditionId)
                .ToHashSet();
        }
    }

    /// Writes one row to the local library covering the first chapter of the
    /// purchased/free edition, so the library can show the edition right away.
    private async Task AddPurchasedEditionToLibraryAsync()
    {
        if (TitleDetails is null || SelectedEdition is null)
            return;

        // The row points at the lowest-index chapter; an edition without chapters writes nothing.
        var firstChapter = SelectedEdition.Chapters.OrderBy(c => c.Index).FirstOrDefault();

        if (firstChapter is null)
            return;

        try
        {
            await _library.UpsertAsync(new LocalLibraryEntry
            {
                ChapterId = firstChapter.Id,
                TitleId = TitleDetails.Id,
                TitleSlug = TitleDetails.Slug,
                TitleName = TitleDetails.Name,
                EditionId = SelectedEdition.Id,
                ChapterIndex = firstChapter.Index,
                ChapterTitle = firstChapter.Title,
                EditionFormat = SelectedEdition.Format,
                IsFree = firstChapter.IsFree,
                LastTouchedAtUtc = DateTime.UtcNow,
            });
        }
        catch (Exception ex)
        {
            // Library write failures are only logged; the purchase result shown to the reader is
            // unaffected.
            Serilog.Log.Error(ex, "TitleDetailViewModel.AddPurchasedEditionToLibraryAsync failed for edition {EditionId}", SelectedEdition.Id);
        }
    }

    public List<CurrencyOption> Currencies => SupportedCurrencies.All;

    /// Routes a whole-edition tap through the right flow — free editions skip
    /// the sheet entirely and go straight to checkout; paid ones open the sheet for
    /// currency selection first.
    [RelayCommand]
    private async Task StartPurchaseAsync()
    {
        if (SelectedEdition is null)
            return;

        // Free editions skip the currency sheet because BuyEditionAsync fixes the currency for
        // them.
        if (IsSelectedEditionFree)
        {
            await BuyEditionAsync();
            return;
        }

        // Clears the previous error and result before showing the sheet, so an old outcome does
        // not reappear.
        PurchaseErrorMessage = string.Empty;
        ResultState = PurchaseResultState.None;
        IsPurchaseSheetOpen = true;
    }

    [RelayCommand]
    private async Task BuyEditionAsync()
    {
        if (SelectedEdition is null)
            return;

        await RunBusyAsync(async () =>
        {
            PurchaseErrorMessage = string.Empty;
            // Free editions always send "NGN"; paid ones send the picked option's code, falling
            // back to "NGN" if none is set.
            var currency = IsSelectedEditionFree ? "NGN" : (SelectedCurrencyOption?.Code ?? "NGN");
            var result = await _wallet.InitiateBookPurchaseAsync(SelectedEdition.Id, currency);

            // On failure the sheet stays open and shows the error, so the reader can retry or pick
            // another currency.
            if (!result.Success)
            {
                PurchaseErrorMessage = result.ErrorMessage ?? "Could not start purchase.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            IsPurchaseSheetOpen = false;

            // AlreadyGranted means there is no payment step, so ownership is refreshed and the
            // library row is written at once.
            if (result.AlreadyGranted)
            {
                ResultState = PurchaseResultState.FreeGranted;
                await RefreshOwnershipAsync();
                await AddPurchasedEditionToLibraryAsync();
                return;
            }

            // A checkout needs both the URL and the transaction reference. Polling starts before
            // CheckoutUrl is assigned, and assigning it opens the URL. If either value is missing,
            // the result is an error.
            if (!string.IsNullOrEmpty(result.CheckoutUrl) && !string.IsNullOrEmpty(result.TxRef))
            {
                ResultState = PurchaseResultState.WaitingConfirmation;
                StartPolling(result.TxRef);
                CheckoutUrl = result.CheckoutUrl;
                return;
            }

            PurchaseErrorMessage = "Could not start purchase.";
            ResultState = PurchaseResultState.Error;
        });
    }

    /// <summary>
    /// Each flag maps one ResultState value; OnResultStateChanged re-raises all of them together.
    /// </summary>
    public bool IsResultOpen => ResultState != PurchaseResultState.None;
    public bool IsFreeGrantedResult => ResultState == PurchaseResultState.FreeGranted;
    public bool IsWaitingConfirmationResult => ResultState == PurchaseResultState.WaitingConfirmation;
    public bool IsCompletedResult => ResultState == PurchaseResultState.Completed;
    public bool IsPaymentFailedResult => ResultState == PurchaseResultState.PaymentFailed;
    public bool IsErrorResult => ResultState == PurchaseResultState.Error;

    private void StartPolling(string txRef)
    {
        // Cancelling the earlier source makes any earlier poll stop at its next tick wait.
        _paymentPollCts?.Cancel();
        _paymentPollCts = new CancellationTokenSource();

        WaitingTimedOut = false;
        // Fire-and-forget; the poll ends on its own at a final status, at the timeout or on
        // cancellation.
        _ = PollPaymentStatusAsync(txRef, _paymentPollCts.Token);
    }

    private async Task PollPaymentStatusAsync(string txRef, CancellationToken cancellationToken)
    {
        var elapsedSeconds = 0;

        try
        {
            // The first status check happens one interval after the start, not immediately;
            // `using` disposes the timer on every exit path.
            using var timer = new PeriodicTimer(TimeSpan.FromSeconds(PaymentPollIntervalSeconds));

            // Cancellation makes WaitForNextTickAsync throw OperationCanceledException, which is
            // caught below; the status request itself receives no token.
            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                // After the 75th tick elapsedSeconds is 300, which meets the timeout check below.
                elapsedSeconds += PaymentPollIntervalSeconds;
                var status = await _wallet.GetPaymentStatusAsync(txRef);

                // Only the exact strings "completed" and "failed" end the poll; any other status,
                // including null, keeps it going until the timeout.
                if (status == "completed")
                {
                    ResultState = PurchaseResultState.Completed;
                    // Refreshes ownership and writes the library row in the same order as the
                    // AlreadyGranted path.
                    await RefreshOwnershipAsync();
                    await AddPurchasedEditionToLibraryAsync();
                    return;
                }

                if (status == "failed")
                {
                    ResultState = PurchaseResultState.PaymentFailed;
                    return;
                }

                if (elapsedSeconds >= PaymentPollTimeoutSeconds)
                {
                    // Only WaitingTimedOut changes, so the waiting panel stays open until
                    // CloseResult runs.
                    WaitingTimedOut = true;
                    return;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Poll cancelled by a newer StartPolling call or by closing the result — nothing left to do.
        }
    }

    [RelayCommand]
    private void CloseResult()
    {
        // Cancelling first stops the poll at its next tick wait, before the panel is reset to
        // None.
        _paymentPollCts?.Cancel();
        ResultState = PurchaseResultState.None;
    }

    [RelayCommand]
    private void ClosePurchaseSheet()
    {
        IsPurchaseSheetOpen = false;
    }

    [RelayCommand]
    private async Task OpenReviewSheetAsync()
    {
        if (TitleDetails is null)
            return;

        // The sheet opens before the token and the existing review are fetched; without a token it
        // shows whatever inputs were left from before.
        ReviewErrorMessage = string.Empty;
        IsReviewSheetOpen = true;

        var token = await _authSession.GetValidAccessTokenAsync();

        if (token is null)
            return;

        try
        {
            var response = await _api.GetMyTitleReviewAsync(TitleDetails.Id, token);

            // A found review prefills the inputs and marks them as an existing review; any other
            // reply resets them for a new one. On an exception the inputs keep their previous
            // values.
            if (response.ResponseCode == "00" && response.Response is not null)
            {
                ReviewRatingInput = response.Response.Rating;
                ReviewTextInput = response.Response.ReviewText ?? string.Empty;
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
            Serilog.Log.Error(ex, "TitleDetailViewModel.OpenReviewSheetAsync failed to load existing review for title {TitleId}", TitleDetails.Id);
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
        // Unparsable text is ignored, and no range check happens here; SubmitReviewAsync enforces
        // 1 to 5.
        if (int.TryParse(rating, out var parsed))
            ReviewRatingInput = parsed;
    }

    [RelayCommand]
    private async Task SubmitReviewAsync()
    {
        if (TitleDetails is null)
            return;

        // A fresh sheet's 0 is caught here, as is any out-of-range value set through
        // SetReviewRating.
        if (ReviewRatingInput is < 1 or > 5)
        {
            ReviewErrorMessage = "Pick a star rating first.";
            return;
        }

        var token = await _authSession.GetValidAccessTokenAsync();

        if (token is null)
        {
            ReviewErrorMessage = "Please sign in again.";
            return;
        }

        ReviewBusy = true;
        ReviewErrorMessage = string.Empty;

        try
        {
            // Blank or whitespace-only text is sent as null rather than as an empty review body.
            var response = await _api.SubmitTitleReviewAsync(new SubmitTitleReviewViewModel
            {
                TitleId = TitleDetails.Id,
                Rating = ReviewRatingInput,
                ReviewText = string.IsNullOrWhiteSpace(ReviewTextInput) ? null : ReviewTextInput,
            }, token);

            if (response.ResponseCode == "00")
            {
                IsReviewSheetOpen = false;
                // After a successful write, the title is re-fetched along with the reviews.
                await RefreshOwnershipAsync();
                await LoadReviewsAsync();
            }
            else
            {
                // Shows the server's message when it has one, with a generic fallback.
                ReviewErrorMessage = response.ResponseMessage ?? "Could not submit your review.";
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "TitleDetailViewModel.SubmitReviewAsync failed for title {TitleId}", TitleDetails.Id);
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
        if (TitleDetails is null)
            return;

        var token = await _authSession.GetValidAccessTokenAsync();

        // Without a token the delete does nothing and shows no message.
        if (token is null)
            return;

        ReviewBusy = true;

        try
        {
            var response = await _api.DeleteTitleReviewAsync(TitleDetails.Id, token);

            // Only a "00" reply resets the inputs and closes the sheet; other replies leave
            // everything as it was, with no message.
            if (response.ResponseCode == "00")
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
            Serilog.Log.Error(ex, "TitleDetailViewModel.DeleteReviewAsync failed for title {TitleId}", TitleDetails.Id);
        }
        finally
        {
            ReviewBusy = false;
        }
    }

    /// <summary>
    /// Runs on every assignment, including the one in RefreshOwnershipAsync, so the three groups
    /// are rebuilt from scratch each time.
    /// </summary>
    partial void OnTitleDetailsChanged(TitleDetailsVm? value)
    {
        OnPropertyChanged(nameof(HasMultipleEditions));
        OnPropertyChanged(nameof(CanStartReading));
        OnPropertyChanged(nameof(HasAuthorProfile));

        StandaloneEditions.Clear();
        SerializedEditions.Clear();
        BookSetEditions.Clear();

        if (value is null)
            return;

        foreach (var edition in value.Editions)
        {
            // Group strings are matched exactly, and any other value, including null, goes to
            // StandaloneEditions. For example, groups Standalone, Serialized, Serialized fill the
            // groups with 1, 2 and 0 entries.
            var target = edition.Group switch
            {
                "Serialized" => SerializedEditions,
                "BookSet" => BookSetEditions,
                _ => StandaloneEditions
            };

            target.Add(edition);
        }
    }

    /// <summary>
    /// Lists every property computed from SelectedEdition; a new derived property stays stale in
    /// the view unless it is added here.
    /// </summary>
    partial void OnSelectedEditionChanged(EditionSummaryVm? value)
    {
        OnPropertyChanged(nameof(FreeChapterCount));
        OnPropertyChanged(nameof(HasFreeChapters));
        OnPropertyChanged(nameof(IsSelectedEditionFree));
        OnPropertyChanged(nameof(BuyButtonLabel));
        OnPropertyChanged(nameof(CanBuySelectedEdition));
        OnPropertyChanged(nameof(CanStartReading));
    }

    partial void OnCheckoutUrlChanged(string? value)
    {
        // Blank values are ignored, and the launch is not awaited.
        if (!string.IsNullOrWhiteSpace(value))
            _ = _urlLauncher.OpenAsync(value);
    }

    partial void OnResultStateChanged(PurchaseResultState value)
    {
        OnPropertyChanged(nameof(IsResultOpen));
        OnPropertyChanged(nameof(IsFreeGrantedResult));
        OnPropertyChanged(nameof(IsWaitingConfirmationResult));
        OnPropertyChanged(nameof(IsCompletedResult));
        OnPropertyChanged(nameof(IsPaymentFailedResult));
        OnPropertyChanged(nameof(IsErrorResult));
    }
}

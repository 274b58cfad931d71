/*
 * Drives the subscription screen. InitializeAsync gets a valid access token, then LoadAsync fills
 * the view's bound properties with subscription status, reader and AI pricing, the wallet balance
 * and app-store offers. Each purchase path (coins, an app-store purchase checked by the server, or
 * card checkout) writes SuccessMessage, ErrorMessage or ResultState and then calls LoadAsync
 * again, so the screen shows what the server now holds. Card checkout opens the returned URL and
 * starts a background poll, keyed by the transaction reference, that sets ResultState to Completed
 * or PaymentFailed or flags a timeout. Every API call uses the stored token, so InitializeAsync
 * must succeed before any command is used.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.Dtos.SubscriptionDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using System.Linq;

namespace JalriTia.Client.ViewModels;

public partial class SubscriptionViewModel : BaseViewModel
{
    [ObservableProperty]
    private bool isActive;

    [ObservableProperty]
    private DateTime? accessUntil;

    /// <summary>
    /// Changing the monthly price re-raises NotEnoughCoins, because that check compares the balance
    /// against this value.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NotEnoughCoins))]
    private int monthlyPriceCoins;

    [ObservableProperty]
    private int yearlyPriceCoins;

    /// <summary>
    /// Null until the wallet has been read. While it is null, NotEnoughCoins stays false.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NotEnoughCoins))]
    private int? walletBalance;

    [ObservableProperty]
    private string? successMessage;

    /// <summary>
    /// Cleared and refilled on each successful offer load. It stays empty when in-app purchase is
    /// unavailable or the store connection fails.
    /// </summary>
    public ObservableCollection<IapSubscriptionOfferInfo> StoreOffers { get; } = [];

    [ObservableProperty]
    private bool isBaseAiActive;

    [ObservableProperty]
    private DateTime? baseAiAccessUntil;

    [ObservableProperty]
    private bool isHigherAiActive;

    [ObservableProperty]
    private DateTime? higherAiAccessUntil;

    [ObservableProperty]
    private int baseAiPriceCoins;

    [ObservableProperty]
    private int higherAiPriceCoins;

    [ObservableProperty]
    private int aiPeriodDays;

    [ObservableProperty]
    private bool isFlutterwaveSheetOpen;

    /// <summary>
    /// The plan name is sent as-is to the checkout start call. Opening the sheet resets it to
    /// "Monthly", and SelectPlan overwrites it with the command parameter.
    /// </summary>
    [ObservableProperty]
    private string selectedPlan = "Monthly";

    /// <summary>
    /// Defaults to the first supported currency. SubscribeViaFlutterwaveAsync falls back to "NGN"
    /// when this is null.
    /// </summary>
    [ObservableProperty]
    private JalriTia.Domain.Constants.CurrencyOption selectedCurrencyOption =
        JalriTia.Domain.Constants.SupportedCurrencies.All[0];

    [ObservableProperty]
    private string flutterwaveErrorMessage = string.Empty;

    /// <summary>
    /// The result overlay is driven only by this state: IsResultOpen and every Is...Result flag
    /// derive from it, so each must be listed in the attribute for the view to refresh.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsResultOpen), nameof(IsWaitingConfirmationResult),
        nameof(IsCompletedResult), nameof(IsPaymentFailedResult), nameof(IsErrorResult))]
    private PurchaseResultState resultState = PurchaseResultState.None;

    /// <summary>
    /// Set when polling stops without a final status. ResultState is left at WaitingConfirmation in
    /// that case.
    /// </summary>
    [ObservableProperty]
    private bool waitingTimedOut;

    /// <summary>
    /// A 4-second tick and a 300-second limit allow at most 75 status requests before the poll
    /// gives up.
    /// </summary>
    private const int PaymentPollIntervalSeconds = 4;
    private const int PaymentPollTimeoutSeconds = 300; // 5 minutes

    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IWalletService _wallet;
    private readonly IIapService _iap;
    private readonly ICoinPurchaseRouter _router;
    private readonly Platform.IUrlLauncherService _urlLauncher;
    private readonly INavigationService _navigation;
    /// <summary>
    /// Owns the current poll loop. It is replaced on every new checkout and cancelled when the
    /// result overlay closes.
    /// </summary>
    private CancellationTokenSource? _paymentPollCts;
    /// <summary>
    /// Empty until InitializeAsync obtains a token. Every API call in the class sends this value.
    /// </summary>
    private string _accessToken = string.Empty;

    public bool IapAvailable => _iap.IsAvailable;

    public bool FlutterwaveAvailable => _router.SupportsFlutterwaveCheckout;

    public List<JalriTia.Domain.Constants.CurrencyOption> Currencies =>
        JalriTia.Domain.Constants.SupportedCurrencies.All;

    [ObservableProperty]
    private string? checkoutUrl;

    /// <summary>
    /// Runs only when the generated setter sees a value different from the current one, so
    /// assigning the same URL again does not reopen it.
    /// </summary>
    partial void OnCheckoutUrlChanged(string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            _urlLauncher.OpenAsync(value);
        }
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    public bool IsResultOpen => ResultState != PurchaseResultState.None;

    public bool IsWaitingConfirmationResult => ResultState == PurchaseResultState.WaitingConfirmation;

    public bool IsCompletedResult => ResultState == PurchaseResultState.Completed;

    public bool IsPaymentFailedResult => ResultState == PurchaseResultState.PaymentFailed;

    public bool IsErrorResult => ResultState == PurchaseResultState.Error;

    /// <summary>
    /// Only the monthly reader price is compared. With a balance of 80 and a monthly price of 100
    /// this is true; with no balance loaded it is false.
    /// </summary>
    public bool NotEnoughCoins => WalletBalance.HasValue && WalletBalance.Value < MonthlyPriceCoins;

    public SubscriptionViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        IWalletService wallet,
        IIapService iap,
        ICoinPurchaseRouter router,
        Platform.IUrlLauncherService urlLauncher,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _wallet = wallet;
        _iap = iap;
        _router = router;
        _urlLauncher = urlLauncher;
        _navigation = navigation;
        Title = "Reader subscription";
    }

    /// <summary>
    /// Runs inside RunBusyAsync. A missing token stops here with a sign-in message and leaves
    /// _accessToken empty, so nothing is loaded.
    /// </summary>
    public async Task InitializeAsync()
    {
        await RunBusyAsync(async () =>
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            _accessToken = accessToken;
            await LoadAsync();
        });
    }

    private async Task LoadAsync()
    {
        try
        {
            // A "00" code with a non-null body is the success test used throughout the class; any
            // other response leaves the previous values on screen. Each block below is checked on
            // its own, but an exception in any call skips the rest and sets only the generic
            // error.
            var response = await _api.GetMySubscriptionStatusAsync(_accessToken);
            if (response.ResponseCode == "00" && response.Response is not null)
            {
                IsActive = response.Response.ReaderActive;
                AccessUntil = response.Response.ReaderAccessUntil;
                IsBaseAiActive = response.Response.BaseAiActive;
                BaseAiAccessUntil = response.Response.BaseAiAccessUntil;
                IsHigherAiActive = response.Response.HigherAiActive;
                HigherAiAccessUntil = response.Response.HigherAiAccessUntil;
            }

            var pricing = await _api.GetReaderSubscriptionPricingAsync(_accessToken);
            if (pricing.ResponseCode == "00" && pricing.Response is not null)
            {
                MonthlyPriceCoins = pricing.Response.MonthlyPriceCoins;
                YearlyPriceCoins = pricing.Response.YearlyPriceCoins;
            }

            var aiPricing = await _api.GetAiSubscriptionPricingAsync(_accessToken);
            if (aiPricing.ResponseCode == "00" && aiPricing.Response is not null)
            {
                BaseAiPriceCoins = aiPricing.Response.BaseAiPriceCoins;
                HigherAiPriceCoins = aiPricing.Response.HigherAiPriceCoins;
                AiPeriodDays = aiPricing.Response.PeriodDays;
            }

            WalletBalance = await _wallet.GetBalanceAsync();

            // Offers load last, so a store problem cannot block the server data above. Store
            // errors are logged as warnings and never shown to the user.
            await LoadStoreOffersAsync();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SubscriptionViewModel.LoadAsync failed");
            ErrorMessage = "Could not load subscription status. Check your connection.";
        }
    }

    /// <summary>
    /// Connects, reads the offers and then disconnects in finally. Disconnect also runs when
    /// ConnectAsync returns false, because that early return passes through finally.
    /// </summary>
    private async Task LoadStoreOffersAsync()
    {
        if (!_iap.IsAvailable)
        {
            return;
        }

        try
        {
            if (!await _iap.ConnectAsync())
            {
                return;
            }

            // The existing offers are cleared only after the fetch returns, so a fetch that throws
            // keeps the previous list.
            var offers = await _iap.GetSubscriptionOffersAsync("arsubsciption");
            StoreOffers.Clear();
            foreach (var offer in offers)
            {
                StoreOffers.Add(offer);
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "SubscriptionViewModel.LoadStoreOffersAsync: store offers unavailable");
        }
        finally
        {
            await _iap.DisconnectAsync();
        }
    }

    [RelayCommand]
    private async Task SubscribeViaStoreAsync(IapSubscriptionOfferInfo offer)
    {
        await RunBusyAsync(async () =>
        {
            SuccessMessage = null;

            // The connect attempt sits outside the try, so a failed connection returns without
            // calling DisconnectAsync.
            if (!await _iap.ConnectAsync())
            {
                ErrorMessage = "Could not connect to the store.";
                return;
            }

            try
            {
                var outcome = await _iap.PurchaseSubscriptionAsync(offer.ProductId, offer.OfferToken);
                if (!outcome.Success || outcome.Receipt is null)
                {
                    ErrorMessage = outcome.ErrorMessage ?? "Purchase was not completed.";
                    return;
                }

                // The store is inferred from the product id: these two ids are verified as Microsoft
                // Store purchases, and any other id as Google Play with the offer's base plan.
                var store = offer.ProductId is "arsubscription.monthly" or "arsubscription.yearly"
                    ? StorePlatform.MicrosoftStore
                    : StorePlatform.GooglePlay;

                var response = await _api.VerifyStorePurchaseAsync(new VerifyStorePurchaseViewModel
                {
                    Store = store,
                    SubscriptionId = offer.ProductId,
                    PurchaseToken = outcome.Receipt,
                    BasePlanId = offer.BasePlanId
                }, _accessToken);

                if (response.ResponseCode == "00" && response.Response is not null)
                {
                    // The server's expiry is converted to local time and shown as the full month
                    // name, day and four-digit year.
                    SuccessMessage = $"Subscribed — active until {response.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    // The reload refreshes status, prices, balance and offers inside the same busy
                    // scope. A reload failure sets ErrorMessage but leaves this success text in
                    // place.
                    await LoadAsync();
                }
                else
                {
                    ErrorMessage = "Purchase completed but could not be verified yet: " + response.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SubscriptionViewModel.SubscribeViaStoreAsync failed");
                ErrorMessage = "Could not subscribe. Check your connection.";
            }
            finally
            {
                await _iap.DisconnectAsync();
            }
        });
    }

    [RelayCommand]
    private async Task RestorePurchasesAsync()
    {
        await RunBusyAsync(async () =>
        {
            SuccessMessage = null;

            if (!await _iap.ConnectAsync())
            {
                ErrorMessage = "Could not connect to the store.";
                return;
            }

            try
            {
                var restored = await _iap.RestorePurchasesAsync();
                // Purchases without a receipt cannot be verified and are dropped. If none remain,
                // the outcome is shown as a success message, not an error.
                var withReceipts = restored.Where(p => p.Receipt is not null).ToList();
                if (withReceipts.Count == 0)
                {
                    SuccessMessage = "No previous purchases found to restore.";
                    return;
                }

                var restoredCount = 0;
                foreach (var purchase in withReceipts)
                {
                    if (purchase.IsSubscription)
                    {
                        var store = purchase.ProductId is "arsubscription.monthly" or "arsubscription.yearly"
                            ? StorePlatform.MicrosoftStore
                            : StorePlatform.GooglePlay;

                        // Microsoft Store receipts are verified once with no base plan. Google Play
                        // receipts are tried with "monthly" and then "yearly", stopping at the
                        // first that verifies, so each subscription adds at most one to the count.
                        foreach (var basePlanId in store == StorePlatform.MicrosoftStore
                            ? new string?[] { null }
                            : new string?[] { "monthly", "yearly" })
                        {
                            var verifyResponse = await _api.VerifyStorePurchaseAsync(new VerifyStorePurchaseViewModel
                            {
                                Store = store,
                                SubscriptionId = purchase.ProductId,
                                PurchaseToken = purchase.Receipt!,
                                BasePlanId = basePlanId
                            }, _accessToken);

                            if (verifyResponse.ResponseCode == "00" && verifyResponse.Response is not null)
                            {
                                restoredCount++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Purchases that are not subscriptions are treated as coin packs and
                        // verified through the wallet service. The other tuple values are ignored.
                        var (success, _, _) = await _wallet.VerifyStoreCoinPurchaseAsync(purchase.ProductId, purchase.Receipt!);
                        if (success)
                        {
                            restoredCount++;
                        }
                    }
                }

                // For example, two subscriptions and one coin pack, where one subscription
                // verifies on its "yearly" attempt and the coin pack verifies, give "Restored 2
                // purchase(s)."
                SuccessMessage = restoredCount > 0
                    ? $"Restored {restoredCount} purchase(s)."
                    : "Found previous purchases, but none could be verified. Contact support if you're missing access.";

                // The reload runs even when nothing was verified, so the screen shows any access
                // the server already grants.
                await LoadAsync();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SubscriptionViewModel.RestorePurchasesAsync failed");
                ErrorMessage = "Could not restore purchases. Check your connection.";
            }
            finally
            {
                await _iap.DisconnectAsync();
            }
        });
    }

    [RelayCommand]
    private void OpenFlutterwaveSheet()
    {
        FlutterwaveErrorMessage = string.Empty;
        // Clearing the result state hides any earlier result overlay before the sheet opens.
        ResultState = PurchaseResultState.None;
        SelectedPlan = "Monthly";
        IsFlutterwaveSheetOpen = true;
    }

    [RelayCommand]
    private void CloseFlutterwaveSheet() => IsFlutterwaveSheetOpen = false;

    [RelayCommand]
    private void SelectPlan(string plan) => SelectedPlan = plan;

    [RelayCommand]
    private async Task SubscribeViaFlutterwaveAsync()
    {
        await RunBusyAsync(async () =>
        {
            FlutterwaveErrorMessage = string.Empty;
            var currencyCode = SelectedCurrencyOption?.Code ?? "NGN";

            InitiateReaderSubscriptionResponseDto? response;
            try
            {
                response = await _api.InitiateReaderSubscriptionAsync(
                    new InitiateReaderSubscriptionViewModel { Plan = SelectedPlan, Currency = currencyCode },
                    _accessToken);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SubscriptionViewModel.SubscribeViaFlutterwaveAsync failed");
                FlutterwaveErrorMessage = "Could not start checkout. Check your connection.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            // A checkout without both a URL and a transaction reference cannot be opened or
            // polled. It is handled like an error response, and the sheet stays open.
            if (response.ResponseCode != "00" || response.Response is null
                || string.IsNullOrEmpty(response.Response.CheckoutUrl)
                || string.IsNullOrEmpty(response.Response.TxRef))
            {
                FlutterwaveErrorMessage = response.ResponseMessage ?? "Could not start checkout.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            // The sheet closes and the waiting state shows before polling starts. Assigning
            // CheckoutUrl last is the step that launches the checkout page, through
            // OnCheckoutUrlChanged.
            IsFlutterwaveSheetOpen = false;
            ResultState = PurchaseResultState.WaitingConfirmation;
            StartPolling(response.Response.TxRef);
            CheckoutUrl = response.Response.CheckoutUrl;
        });
    }

    private void StartPolling(string txRef)
    {
        // Cancelling the previous source stops any earlier poll, so only the newest checkout can
        // change ResultState.
        _paymentPollCts?.Cancel();
        _paymentPollCts = new CancellationTokenSource();
        WaitingTimedOut = false;
        // The poll runs in the background and the command returns at once. Cancellation is handled
        // inside the poll method.
        _ = PollPaymentStatusAsync(txRef, _paymentPollCts.Token);
    }

    private async Task PollPaymentStatusAsync(string txRef, CancellationToken cancellationToken)
    {
        var elapsedSeconds = 0;

        try
        {
            // The first status request happens one interval after start, not at once. When the
            // token is cancelled, WaitForNextTickAsync throws OperationCanceledException, which
            // ends the loop through the catch below.
            using var timer = new PeriodicTimer(TimeSpan.FromSeconds(PaymentPollIntervalSeconds));

            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                // Counts 4 seconds per tick, so the count reaches 300 on the 75th tick.
                elapsedSeconds += PaymentPollIntervalSeconds;

                var status = await _wallet.GetPaymentStatusAsync(txRef);
                cancellationToken.ThrowIfCancellationRequested();
                // Only the exact strings "completed" and "failed" end the loop. Any other status,
                // including null, keeps it polling.
                if (status == "completed")
                {
                    ResultState = PurchaseResultState.Completed;
                    await LoadAsync();
                    return;
                }

                if (status == "failed")
                {
                    ResultState = PurchaseResultState.PaymentFailed;
                    return;
                }

                // The status is checked before the timeout test, so the 75th request can still
                // complete the purchase. After that request the loop stops with WaitingTimedOut
                // set.
                if (elapsedSeconds >= PaymentPollTimeoutSeconds)
                {
                    WaitingTimedOut = true;
                    return;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Poll loop cancelled (user dismissed the result) — expected.
        }
    }

    [RelayCommand]
    private void CloseResult()
    {
        // Stops a running poll so it cannot set a new result state after the user has closed the
        // overlay.
        _paymentPollCts?.Cancel();
        ResultState = PurchaseResultState.None;
    }

    [RelayCommand]
    private async Task SubscribeWithCoinsAsync()
    {
        await RunBusyAsync(async () =>
        {
            SuccessMessage = null;
            try
            {
                var response = await _api.PurchaseCoinSubscriptionAsync(
                    new PurchaseCoinSubscriptionViewModel { Tier = "Reader" }, _accessToken);
                if (response.ResponseCode == "00" && response.Response is not null)
                {
                    // The balance is taken from the purchase response first, then LoadAsync reads
                    // it again from the wallet service.
                    WalletBalance = response.Response.NewBalance;
                    SuccessMessage = $"Subscribed — active until {response.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    await LoadAsync();
                }
                else
                {
                    // On failure the server's message is shown unchanged.
                    ErrorMessage = response.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SubscriptionViewModel.SubscribeWithCoinsAsync failed");
                ErrorMessage = "Could not subscribe. Check your connection.";
            }
        });
    }

    [RelayCommand]
    private async Task SubscribeToAiTierAsync(string tier)
    {
        await RunBusyAsync(async () =>
        {
            SuccessMessage = null;
            try
            {
                // The tier comes from the command parameter and is sent as-is.
                // SubscribeWithCoinsAsync uses the same endpoint with the fixed tier "Reader".
                var response = await _api.PurchaseCoinSubscriptionAsync(new PurchaseCoinSubscriptionViewModel { Tier = tier }, _accessToken);
                if (response.ResponseCode == "00" && response.Response is not null)
                {
                    WalletBalance = response.Response.NewBalance;
                    SuccessMessage = $"Subscribed to {tier} — active until {response.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    await LoadAsync();
                }
                else
                {
                    ErrorMessage = response.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SubscriptionViewModel.SubscribeToAiTierAsync failed for tier {Tier}", tier);
                ErrorMessage = "Could not subscribe. Check your connection.";
            }
        });
    }
}

/*
 * Drives the subscription screen: InitializeAsync gets an access token and calls LoadAsync, which
 * fills reader and AI-tier status, coin prices, wallet balance and store offers. Every purchase
 * path that succeeds calls LoadAsync again to refresh that state. Store purchases connect to the
 * store, buy, send the receipt to the server for verification and then disconnect. Hosted checkout
 * asks the server for a checkout URL and reference, starts a background poll on that reference,
 * then opens the URL. The poll moves ResultState to Completed or PaymentFailed, or sets
 * WaitingTimedOut. Coin purchases go straight to the server and take the new balance from its
 * reply.
 */
using System.Collections.ObjectModel;
using System.Linq;
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Services;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos.SubscriptionDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JalriTia.Client.Platform;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.PaymentDtos;
using ILogger = Serilog.ILogger;

namespace JalriTia.Client.ViewModels;

public partial class SubscriptionViewModel : BaseViewModel
{
    [ObservableProperty]
    private bool isActive;

    [ObservableProperty]
    private DateTime? accessUntil;

    [ObservableProperty]
    private int monthlyPriceCoins;

    [ObservableProperty]
    private int yearlyPriceCoins;

    [ObservableProperty]
    private int? walletBalance;

    [ObservableProperty]
    private string? successMessage;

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
    /// Sent as the Plan of the hosted checkout request; OpenFlutterwaveSheet resets it to "Monthly"
    /// each time the sheet opens.
    /// </summary>
    [ObservableProperty]
    private string selectedPlan = "Monthly";

    /// <summary>
    /// Starts at the first entry of SupportedCurrencies.All; its Code becomes the checkout
    /// currency.
    /// </summary>
    [ObservableProperty]
    private CurrencyOption selectedCurrencyOption = SupportedCurrencies.All[0];

    [ObservableProperty]
    private string flutterwaveErrorMessage = string.Empty;

    [ObservableProperty]
    private string? checkoutUrl;

    /// <summary>
    /// Single source for the result panel. OnResultStateChanged raises change notices for
    /// IsResultOpen and the four Is…Result flags, because those are computed from this value and
    /// would otherwise not refresh in bindings.
    /// </summary>
    [ObservableProperty]
    private PurchaseResultState resultState = PurchaseResultState.None;

    /// <summary>
    /// Set only when the poll gives up after PaymentPollTimeoutSeconds; ResultState then stays
    /// WaitingConfirmation.
    /// </summary>
    [ObservableProperty]
    private bool waitingTimedOut;

    /// <summary>
    /// With a 4 second interval and a 300 second limit, the poll makes at most 300 / 4 = 75 status
    /// checks, the first after 4 seconds.
    /// </summary>
    private const int PaymentPollIntervalSeconds = 4;
    private const int PaymentPollTimeoutSeconds = 300;

    /// <summary>
    /// Cancels the current payment poll. StartPolling replaces it, and CloseResult cancels it, so
    /// at most one poll keeps running.
    /// </summary>
    private CancellationTokenSource? _paymentPollCts;
    /// <summary>
    /// Empty until InitializeAsync gets a token; every server call in this class passes it, so
    /// InitializeAsync has to run before the commands are used.
    /// </summary>
    private string _accessToken = string.Empty;

    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IWalletService _wallet;
    private readonly IIapService _iap;
    private readonly ICoinPurchaseRouter _router;
    private readonly IUrlLauncherService _urlLauncher;
    private readonly INavigationService _navigation;

    public SubscriptionViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        IWalletService wallet,
        IIapService iap,
        ICoinPurchaseRouter router,
        IUrlLauncherService urlLauncher,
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

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    public ObservableCollection<IapSubscriptionOfferInfo> StoreOffers { get; } = new();

    public bool IapAvailable => _iap.IsAvailable;

    public bool FlutterwaveAvailable => _router.SupportsFlutterwaveCheckout;

    public List<CurrencyOption> Currencies => SupportedCurrencies.All;

    public bool IsResultOpen => ResultState != PurchaseResultState.None;

    public bool IsWaitingConfirmationResult => ResultState == PurchaseResultState.WaitingConfirmation;

    public bool IsCompletedResult => ResultState == PurchaseResultState.Completed;

    public bool IsPaymentFailedResult => ResultState == PurchaseResultState.PaymentFailed;

    public bool IsErrorResult => ResultState == PurchaseResultState.Error;

    /// <summary>
    /// False while the balance is unknown (null). It compares only against the monthly reader
    /// price, e.g. balance 80 and monthly price 100 gives true. The two change handlers near the
    /// end re-raise it when either input changes.
    /// </summary>
    public bool NotEnoughCoins => WalletBalance.HasValue && WalletBalance.Value < MonthlyPriceCoins;

    public async Task InitializeAsync()
    {
        // When no token is available, nothing is loaded and _accessToken stays empty.
        await RunBusyAsync(async () =>
        {
            var token = await _authSession.GetValidAccessTokenAsync();
            if (token is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            _accessToken = token;
            await LoadAsync();
        });
    }

    /// <summary>
    /// Each block applies only a "00" reply that has a body, so a failed reply keeps the values
    /// already shown. An exception stops the rest of the sequence; for example, a throw while
    /// fetching pricing skips AI pricing, the wallet balance and the store offers.
    /// </summary>
    private async Task LoadAsync()
    {
        try
        {
            var status = await _api.GetMySubscriptionStatusAsync(_accessToken);
            if (status.ResponseCode == "00" && status.Response is not null)
            {
                IsActive = status.Response.ReaderActive;
                AccessUntil = status.Response.ReaderAccessUntil;
                IsBaseAiActive = status.Response.BaseAiActive;
                BaseAiAccessUntil = status.Response.BaseAiAccessUntil;
                IsHigherAiActive = status.Response.HigherAiActive;
                HigherAiAccessUntil = status.Response.HigherAiAccessUntil;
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
            await LoadStoreOffersAsync();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "SubscriptionViewModel.LoadAsync failed");
            ErrorMessage = "Could not load subscription status. Check your connection.";
        }
    }

    /// <summary>
    /// Returns quietly when the store is unavailable or cannot connect, leaving StoreOffers as it
    /// was.
    /// </summary>
    private async Task LoadStoreOffersAsync()
    {
        if (!_iap.IsAvailable)
        {
            return;
        }

        // The early return on a failed connect is inside the try, so DisconnectAsync in the
        // finally still runs for it.
        try
        {
            if (!await _iap.ConnectAsync())
            {
                return;
            }

            var offers = await _iap.GetSubscriptionOffersAsync("arsubsciption");
            // Cleared and refilled on every load, so repeated LoadAsync calls do not duplicate
            // offers. If the fetch throws, the earlier list is kept.
            StoreOffers.Clear();
            foreach (var offer in offers)
            {
                StoreOffers.Add(offer);
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Warning(ex, "SubscriptionViewModel.LoadStoreOffersAsync: store offers unavailable");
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

            // A failed connect returns before the try, so no disconnect is attempted for it.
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

                // The store is chosen from the product id: the two listed ids go to AppStore,
                // every other id goes to GooglePlay. The same rule is repeated in
                // RestorePurchasesAsync.
                var platform = offer.ProductId is "arsubscription.monthly" or "arsubscription.yearly"
                    ? StorePlatform.AppStore
                    : StorePlatform.GooglePlay;

                // The store receipt is sent as PurchaseToken, and the offer's base plan goes with
                // it so the server can check that plan.
                var resp = await _api.VerifyStorePurchaseAsync(new VerifyStorePurchaseViewModel
                {
                    Store = platform,
                    SubscriptionId = offer.ProductId,
                    PurchaseToken = outcome.Receipt,
                    BasePlanId = offer.BasePlanId
                }, _accessToken);

                // Access is reported only once the server confirms it. Otherwise the store
                // purchase has gone through but the screen shows the server's message.
                if (resp.ResponseCode == "00" && resp.Response is not null)
                {
                    SuccessMessage = $"Subscribed — active until {resp.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    await LoadAsync();
                }
                else
                {
                    ErrorMessage = "Purchase completed but could not be verified yet: " + resp.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "SubscriptionViewModel.SubscribeViaStoreAsync failed");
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
                var purchases = await _iap.RestorePurchasesAsync();
                // Purchases without a receipt cannot be verified and are dropped before counting.
                var withReceipts = purchases.Where(p => p.Receipt is not null).ToList();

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
                            ? StorePlatform.AppStore
                            : StorePlatform.GooglePlay;

                        // An AppStore purchase is tried once with no base plan. A GooglePlay
                        // purchase carries no base plan here, so "monthly" and then "yearly" are
                        // tried; the first success stops the loop and counts once. For example,
                        // monthly rejected and yearly accepted gives restoredCount 1.
                        var basePlanIds = store == StorePlatform.AppStore
                            ? new[] { (string?)null }
                            : new[] { "monthly", "yearly" };

                        foreach (var basePlanId in basePlanIds)
                        {
                            var resp = await _api.VerifyStorePurchaseAsync(new VerifyStorePurchaseViewModel
                            {
                                Store = store,
                                SubscriptionId = purchase.ProductId,
                                PurchaseToken = purchase.Receipt!,
                                BasePlanId = basePlanId
                            }, _accessToken);

                            if (resp.ResponseCode == "00" && resp.Response is not null)
                            {
                                restoredCount++;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Non-subscription purchases are coin purchases and are verified through
                        // the wallet; only the success flag is used.
                        var (verified, _) = await _wallet.VerifyStoreCoinPurchaseAsync(purchase.ProductId, purchase.Receipt!);
                        if (verified)
                        {
                            restoredCount++;
                        }
                    }
                }

                // Counts only purchases the server or wallet accepted. An exception inside the
                // loop skips this message and the reload, and the catch reports a connection error
                // instead.
                SuccessMessage = restoredCount > 0
                    ? $"Restored {restoredCount} purchase(s)."
                    : "Found previous purchases, but none could be verified. Contact support if you're missing access.";

                await LoadAsync();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "SubscriptionViewModel.RestorePurchasesAsync failed");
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
        // Clears the earlier error and result so the sheet opens fresh, with the plan back at
        // Monthly.
        FlutterwaveErrorMessage = string.Empty;
        ResultState = PurchaseResultState.None;
        SelectedPlan = "Monthly";
        IsFlutterwaveSheetOpen = true;
    }

    [RelayCommand]
    private void CloseFlutterwaveSheet()
    {
        IsFlutterwaveSheetOpen = false;
    }

    [RelayCommand]
    private void SelectPlan(string plan)
    {
        SelectedPlan = plan;
    }

    [RelayCommand]
    private async Task SubscribeViaFlutterwaveAsync()
    {
        await RunBusyAsync(async () =>
        {
            FlutterwaveErrorMessage = string.Empty;
            // Falls back to "NGN" when no currency option is selected.
            var currency = SelectedCurrencyOption?.Code ?? "NGN";

            InitiateReaderSubscriptionResponseDto response;
            try
            {
                response = await _api.InitiateReaderSubscriptionAsync(
                    new InitiateReaderSubscriptionViewModel
                    {
                        Plan = SelectedPlan,
                        Currency = currency
                    },
                    _accessToken);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "SubscriptionViewModel.SubscribeViaFlutterwaveAsync failed");
                FlutterwaveErrorMessage = "Could not start checkout. Check your connection.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            // Both the URL and the transaction reference are required: without the reference the
            // payment cannot be polled, and without the URL the user cannot pay.
            if (response.ResponseCode != "00" || response.Response is null
                || string.IsNullOrEmpty(response.Response.CheckoutUrl)
                || string.IsNullOrEmpty(response.Response.TxRef))
            {
                FlutterwaveErrorMessage = response.ResponseMessage ?? "Could not start checkout.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            IsFlutterwaveSheetOpen = false;
            ResultState = PurchaseResultState.WaitingConfirmation;
            // Polling starts before CheckoutUrl is set. Setting CheckoutUrl runs
            // OnCheckoutUrlChanged, which opens the page, so the poll is already running when the
            // user leaves for checkout.
            StartPolling(response.Response.TxRef);
            CheckoutUrl = response.Response.CheckoutUrl;
        });
    }

    private void StartPolling(string txRef)
    {
        // Cancels any earlier poll so two polls never update ResultState at once; WaitingTimedOut
        // is cleared for the new attempt.
        _paymentPollCts?.Cancel();
        _paymentPollCts = new CancellationTokenSource();
        WaitingTimedOut = false;
        // Not awaited: the poll runs in the background, and this command finishes as soon as
        // checkout is launched.
        _ = PollPaymentStatusAsync(txRef, _paymentPollCts.Token);
    }

    private async Task PollPaymentStatusAsync(string txRef, CancellationToken cancellationToken)
    {
        var elapsedSeconds = 0;
        try
        {
            using var timer = new PeriodicTimer(TimeSpan.FromSeconds(PaymentPollIntervalSeconds));
            // Cancelling the token makes WaitForNextTickAsync throw OperationCanceledException,
            // which the catch below swallows.
            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                elapsedSeconds += PaymentPollIntervalSeconds;

                var status = await _wallet.GetPaymentStatusAsync(txRef);
                // Only "completed" and "failed" end the poll; any other status waits for the next
                // tick.
                if (status == "completed")
                {
                    ResultState = PurchaseResultState.Completed;
                    // Reloads so the new reader access and balance show once the payment is
                    // confirmed.
                    await LoadAsync();
                    return;
                }
                if (status == "failed")
                {
                    ResultState = PurchaseResultState.PaymentFailed;
                    return;
                }

                // Checked after the status, so the 75th check at 300 seconds still counts before
                // the poll gives up.
                if (elapsedSeconds >= PaymentPollTimeoutSeconds)
                {
                    WaitingTimedOut = true;
                    return;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // User closed the sheet; nothing to do.
        }
    }

    [RelayCommand]
    private void CloseResult()
    {
        // Stops any running poll so it cannot reopen the result panel after the user closed it.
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
                // Pays for the reader tier from the coin wallet; the server does the debit.
                var resp = await _api.PurchaseCoinSubscriptionAsync(
                    new PurchaseCoinSubscriptionViewModel { Tier = "Reader" }, _accessToken);

                if (resp.ResponseCode == "00" && resp.Response is not null)
                {
                    // Shows the balance from the reply at once; LoadAsync then fetches it again
                    // together with the status.
                    WalletBalance = resp.Response.NewBalance;
                    SuccessMessage = $"Subscribed — active until {resp.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    await LoadAsync();
                }
                else
                {
                    ErrorMessage = resp.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "SubscriptionViewModel.SubscribeWithCoinsAsync failed");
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
                // The tier string comes from the view as the command parameter. It is sent
                // unchanged and repeated in the success message.
                var resp = await _api.PurchaseCoinSubscriptionAsync(
                    new PurchaseCoinSubscriptionViewModel { Tier = tier }, _accessToken);

                if (resp.ResponseCode == "00" && resp.Response is not null)
                {
                    WalletBalance = resp.Response.NewBalance;
                    SuccessMessage = $"Subscribed to {tier} — active until {resp.Response.AccessUntil.ToLocalTime():MMMM d, yyyy}.";
                    await LoadAsync();
                }
                else
                {
                    ErrorMessage = resp.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "SubscriptionViewModel.SubscribeToAiTierAsync failed for tier {Tier}", tier);
                ErrorMessage = "Could not subscribe. Check your connection.";
            }
        });
    }

    partial void OnMonthlyPriceCoinsChanged(int value) => OnPropertyChanged(nameof(NotEnoughCoins));

    partial void OnWalletBalanceChanged(int? value) => OnPropertyChanged(nameof(NotEnoughCoins));

    /// <summary>
    /// Opens the checkout page whenever a non-blank URL is assigned. The launch is not awaited, so
    /// the busy state does not wait for the browser.
    /// </summary>
    partial void OnCheckoutUrlChanged(string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            _ = _urlLauncher.OpenAsync(value);
        }
    }

    partial void OnResultStateChanged(PurchaseResultState value)
    {
        OnPropertyChanged(nameof(IsResultOpen));
        OnPropertyChanged(nameof(IsWaitingConfirmationResult));
        OnPropertyChanged(nameof(IsCompletedResult));
        OnPropertyChanged(nameof(IsPaymentFailedResult));
        OnPropertyChanged(nameof(IsErrorResult));
    }
}

/*
 * Backs a wallet screen that shows the coin balance, pages through transactions and sells coins in
 * two ways. The server checkout asks the wallet service for an order, opens its checkout URL and
 * then polls the order's status until it completes, fails or times out. The native store path buys
 * a product, then sends its receipt to the wallet service to be verified. InitializeAsync and the
 * refresh command both load the balance, then the store packs, then the first page of
 * transactions. The poll token source, the page counter and the TransactionsLoading flag are
 * shared across these calls.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Models;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos.LedgerDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace JalriTia.Client.ViewModels;

public partial class WalletViewModel : BaseViewModel
{
    private const int TransactionPageSize = 20;
    /// <summary>
    /// With a 4-second interval and a 300-second limit, the 75th tick brings elapsedSeconds to 300
    /// and ends polling, so at most 75 status requests are made per order.
    /// </summary>
    private const int PaymentPollIntervalSeconds = 4;
    private const int PaymentPollTimeoutSeconds = 300;

    private readonly IWalletService _wallet;
    private readonly IIapService _iap;
    private readonly ICoinPurchaseRouter _router;
    private readonly IUrlLauncherService _urlLauncher;
    /// <summary>
    /// Belongs to the poll loop that is running now; StartPolling replaces it and CloseResult
    /// cancels it.
    /// </summary>
    private CancellationTokenSource? _paymentPollCts;

    public ObservableCollection<IapProductInfo> StoreCoinPacks { get; } = [];
    public ObservableCollection<TransactionVm> Transactions { get; } = [];

    [ObservableProperty]
    public partial int? Balance { get; set; }

    [ObservableProperty]
    public partial bool HasMoreTransactions { get; set; }

    [ObservableProperty]
    public partial bool TransactionsLoading { get; set; }

    [ObservableProperty]
    public partial bool IsCoinPurchaseSheetOpen { get; set; }

    [ObservableProperty]
    public partial int CoinAmountInput { get; set; } = QuickCoinAmounts[0];

    [ObservableProperty]
    public partial CurrencyOption SelectedCurrencyOption { get; set; } = SupportedCurrencies.All[0];

    [ObservableProperty]
    public partial string CoinPurchaseErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// Drives the result sheet; the attribute raises change notices for the derived Is*Result
    /// flags, which have no setters of their own.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(
        nameof(IsResultOpen),
        nameof(IsWaitingConfirmationResult),
        nameof(IsCompletedResult),
        nameof(IsPaymentFailedResult),
        nameof(IsErrorResult))]
    public partial PurchaseResultState ResultState { get; set; } = PurchaseResultState.None;

    [ObservableProperty]
    public partial string? CheckoutUrl { get; set; }
    /// <summary>
    /// The launch is started but not awaited, so the setter returns at once; null or whitespace
    /// URLs are ignored.
    /// </summary>
    partial void OnCheckoutUrlChanged(string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
            _ = _urlLauncher.OpenAsync(value);
    }

    [ObservableProperty]
    public partial bool WaitingTimedOut { get; set; }

    public WalletViewModel(IWalletService wallet, IIapService iap, ICoinPurchaseRouter router, IUrlLauncherService urlLauncher)
    {
        _wallet = wallet;
        _iap = iap;
        _router = router;
        _urlLauncher = urlLauncher;
        Title = "Wallet";
    }

    /// <summary>Whether native in-app purchase is available.</summary>
    public bool IapAvailable => _iap.IsAvailable;

    /// <summary>Explains why in-app purchase is unavailable.</summary>
    public string? IapUnavailableReason => _iap.UnavailableReason;

    /// <summary>Whether the server checkout is supported.</summary>
    public bool FlutterwaveAvailable => _router.SupportsFlutterwaveCheckout;

    public List<CurrencyOption> Currencies => SupportedCurrencies.All;

    public static IReadOnlyList<int> QuickCoinAmounts { get; } = [2000, 5000, 10000, 50000, 100000];

    /// <summary>Whether the bottom result sheet is showing any state.</summary>
    public bool IsResultOpen => ResultState != PurchaseResultState.None;

    /// <summary>Whether the sheet is showing the waiting-for-confirmation state.</summary>
    public bool IsWaitingConfirmationResult => ResultState == PurchaseResultState.WaitingConfirmation;

    /// <summary>Whether the sheet is showing the success state.</summary>
    public bool IsCompletedResult => ResultState == PurchaseResultState.Completed;

    /// <summary>Whether the sheet is showing the failed-payment state.</summary>
    public bool IsPaymentFailedResult => ResultState == PurchaseResultState.PaymentFailed;

    /// <summary>Whether the sheet is showing the error state.</summary>
    public bool IsErrorResult => ResultState == PurchaseResultState.Error;

    /// <summary>
    /// Clears the error and any earlier result so the sheet opens in a blank state.
    /// </summary>
    [RelayCommand]
    private void OpenCoinPurchaseSheet()
    {
        CoinPurchaseErrorMessage = string.Empty;
        ResultState = PurchaseResultState.None;
        IsCoinPurchaseSheetOpen = true;
    }

    [RelayCommand]
    private void CloseCoinPurchaseSheet() => IsCoinPurchaseSheetOpen = false;

    [RelayCommand]
    private void SelectQuickAmount(int amount) => CoinAmountInput = amount;

    [RelayCommand]
    private async Task BuyCoinsAsync()
    {
        // Zero or negative amounts are rejected before any network call.
        if (CoinAmountInput <= 0)
        {
            CoinPurchaseErrorMessage = "Enter how many coins you want to buy.";
            return;
        }

        await RunBusyAsync(async () =>
        {
            CoinPurchaseErrorMessage = string.Empty;
            // Falls back to "NGN" when no currency option is selected.
            var currency = SelectedCurrencyOption?.Code ?? "NGN";
            var order = await _wallet.InitiateCoinPurchaseAsync(CoinAmountInput, currency);
            // The order is usable only with all three: success, a URL to open and a TxRef to poll.
            if (!order.Success || string.IsNullOrEmpty(order.CheckoutUrl) || string.IsNullOrEmpty(order.TxRef))
            {
                CoinPurchaseErrorMessage = order.ErrorMessage ?? "Could not start purchase.";
                ResultState = PurchaseResultState.Error;
                return;
            }

            // Close the purchase sheet and show the waiting-for-confirmation state
            // while the user completes payment in their browser.
            IsCoinPurchaseSheetOpen = false;
            ResultState = PurchaseResultState.WaitingConfirmation;
            // Polling starts before CheckoutUrl is set, and setting CheckoutUrl is what opens the
            // browser.
            StartPolling(order.TxRef);
            CheckoutUrl = order.CheckoutUrl;
        });
    }

    private void StartPolling(string txRef)
    {
        // Cancels any earlier loop so that only the newest order can write ResultState.
        _paymentPollCts?.Cancel();
        _paymentPollCts = new CancellationTokenSource();
        WaitingTimedOut = false;
        _ = PollPaymentStatusAsync(txRef, _paymentPollCts.Token);
    }

    /// <summary>
    /// The first status check comes one interval after the start. Only "completed" and "failed" end
    /// the loop, and any other status keeps it polling until the time limit.
    /// </summary>
    private async Task PollPaymentStatusAsync(string txRef, CancellationToken cancellationToken)
    {
        var elapsedSeconds = 0;
        try
        {
            using var timer = new PeriodicTimer(TimeSpan.FromSeconds(PaymentPollIntervalSeconds));
            while (await timer.WaitForNextTickAsync(cancellationToken))
            {
                elapsedSeconds += PaymentPollIntervalSeconds;
                var status = await _wallet.GetPaymentStatusAsync(txRef);
                // A status that arrives after CloseResult or a newer purchase is thrown away here
                // instead of changing the sheet.
                cancellationToken.ThrowIfCancellationRequested();
                if (status == "completed")
                {
                    ResultState = PurchaseResultState.Completed;
                    // On success the balance and the first transaction page are loaded again, so
                    // the new credit shows up.
                    Balance = await _wallet.GetBalanceAsync();
                    await LoadTransactionsAsync(reset: true);
                    return;
                }
                if (status == "failed")
                {
                    ResultState = PurchaseResultState.PaymentFailed;
                    return;
                }
                // On timeout ResultState stays at WaitingConfirmation and only WaitingTimedOut is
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
            // Polling was cancelled; nothing more to do.
        }
    }

    [RelayCommand]
    private void CloseResult()
    {
        // Closing the result also stops polling for the order.
        _paymentPollCts?.Cancel();
        ResultState = PurchaseResultState.None;
    }

    /// <summary>
    /// Balance first, then store packs, then transactions; a store failure is logged inside
    /// LoadStorePacksAsync, so the transactions still load.
    /// </summary>
    public async Task InitializeAsync()
    {
        await RunBusyAsync(async () =>
        {
            Balance = await _wallet.GetBalanceAsync();
            await LoadStorePacksAsync();
            await LoadTransactionsAsync(reset: true);
        });
    }

    [RelayCommand]
    private async Task RefreshBalanceAsync()
    {
        await RunBusyAsync(async () =>
        {
            Balance = await _wallet.GetBalanceAsync();
            await LoadStorePacksAsync();
            await LoadTransactionsAsync(reset: true);
        });
    }

    [RelayCommand]
    private Task LoadMoreTransactionsAsync() => LoadTransactionsAsync(reset: false);

    /// <summary>
    /// Next page to request, counted from 1; it only moves on after a fetch returns items.
    /// </summary>
    private int _transactionPage = 1;

    private async Task LoadTransactionsAsync(bool reset)
    {
        // A load that is already running makes this call return at once, so a load-more during a
        // refresh is dropped.
        if (TransactionsLoading) return;
        TransactionsLoading = true;
        try
        {
            if (reset) _transactionPage = 1;
            var (items, hasMore) = await _wallet.ListTransactionsAsync(_transactionPage, TransactionPageSize);
            // A null result leaves both the list and the page counter as they were.
            if (items is null) return;
            // The list is cleared only after new items have arrived, so a failed refresh does not
            // empty it.
            if (reset) Transactions.Clear();
            foreach (var item in items) Transactions.Add(item);
            HasMoreTransactions = hasMore;
            // For example, a reset loads page 1 and sets the counter to 2, and the next load-more
            // fetches page 2 and sets it to 3.
            _transactionPage++;
        }
        finally
        {
            TransactionsLoading = false;
        }
    }

    [RelayCommand]
    private async Task BuyStorePackAsync(IapProductInfo product)
    {
        await RunBusyAsync(async () =>
        {
            // If the connection fails, the call returns before the try block, so DisconnectAsync
            // is not called.
            if (!await _iap.ConnectAsync())
            {
                ErrorMessage = "Could not connect to the store.";
                return;
            }

            try
            {
                var outcome = await _iap.PurchaseAsync(product.ProductId);
                if (!outcome.Success)
                {
                    ErrorMessage = outcome.ErrorMessage ?? "Purchase was not completed.";
                    return;
                }

                // Without a receipt the wallet service has nothing to verify, even though the
                // store reports success.
                if (string.IsNullOrEmpty(outcome.Receipt))
                {
                    ErrorMessage = "Purchase completed, but JalriTia could not verify it. Contact support with your store receipt.";
                    return;
                }

                var (success, coinsCredited, error) = await _wallet.VerifyStoreCoinPurchaseAsync(
                    product.ProductId,
                    outcome.Receipt);

                if (!success)
                {
                    ErrorMessage = error ?? "Purchase completed, but JalriTia could not verify it. Contact support with your store receipt.";
                    return;
                }

                Balance = await _wallet.GetBalanceAsync();
                // ErrorMessage also carries this success notice.
                ErrorMessage = $"{coinsCredited} coins added to your wallet.";
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns.
                await _iap.DisconnectAsync();
            }
        });
    }

    private async Task LoadStorePacksAsync()
    {
        // When in-app purchase is unavailable, StoreCoinPacks keeps its current contents.
        if (!_iap.IsAvailable)
            return;

        try
        {
            if (!await _iap.ConnectAsync())
                return;

            var products = await _iap.GetCoinPackProductsAsync(IapProductCatalog.AllProductIds);
            // Replaces the list only after the products have arrived.
            StoreCoinPacks.Clear();
            foreach (var product in products)
                StoreCoinPacks.Add(product);
        }
        catch (Exception ex)
        {
            // Store failures are logged and swallowed so callers continue with their next step.
            Serilog.Log.Warning(ex, "WalletViewModel.LoadStorePacksAsync: store products unavailable");
        }
        finally
        {
            // Here the disconnect also runs when ConnectAsync returned false, because that check
            // sits inside the try block.
            await _iap.DisconnectAsync();
        }
    }
}

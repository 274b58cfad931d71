using JalriTia.Client.Configuration;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.Theming;
using JalriTia.Client.ViewModels;
using JalriTia.Stubs;
using JalriTia.Tests.Reader;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Account;

/// <summary>
/// A signed-in user on the in-process stand-ins with the wallet, subscription, KYC, profile and support
/// view models built from the app's own client services as App wires them on Linux (browser checkout
/// on, no app store); only the platform services (browser, navigation, store, file picker, theme,
/// haptics) are small stand-ins here.
/// </summary>
public sealed class AccountHarness : IAsyncDisposable
{
    private AccountHarness(RunningStubs stubs, RunningStubs.Device device)
    {
        Stubs = stubs;
        Device = device;
        Wallet = new WalletService(stubs.Api, device.Auth);
    }

    public RunningStubs Stubs { get; }
    public RunningStubs.Device Device { get; }
    public StubStore Store => Stubs.Server.Store;
    public WalletService Wallet { get; }
    public Browser Urls { get; } = new();
    public ReaderHarness.RecordingNavigation Navigation { get; } = new();
    public long UserId => Device.Auth.CurrentSession!.UserId;

    public static async Task<AccountHarness> StartAsync(string userName = "ngozi_reads")
    {
        var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice(userName);
        if (!await device.Auth.SignInAsync())
            throw new InvalidOperationException($"{userName} could not sign in");
        return new AccountHarness(stubs, device);
    }

    public WalletViewModel NewWallet(IIapService? store = null) => new(Wallet, store ?? new NoStore(), new CheckoutOnly(), Urls);

    public SubscriptionViewModel NewSubscription(IIapService? store = null)
        => new(Stubs.Api, Device.Auth, Wallet, store ?? new NoStore(), new CheckoutOnly(), Urls, Navigation);

    public KycViewModel NewKyc() => new(Stubs.Api, Device.Auth, Navigation);

    /// <summary>The files the user picks next in the file picker.</summary>
    public Picker Files { get; } = new();

    public ProfileViewModel NewProfile() => new(Stubs.Api, Device.Auth, Wallet, new LightTheme(), Files, new ApiBaseUrl(Stubs.Server.ApiBaseUrl), Navigation, Urls);

    public SupportViewModel NewSupport() => new(Stubs.Api, Device.Auth, Files, new NoHaptics(), Navigation);

    /// <summary>Coins given by test code, as a grant in the stand-in's ledger.</summary>
    public void GiveCoins(int coins)
    {
        lock (Store.Gate)
            Store.LedgerTxns.Add(new StubLedgerTxn { TxnId = Store.NewId(), UserId = UserId, TxnType = "AdminGrant", CoinAmount = coins, CreatedAt = DateTime.UtcNow });
    }

    public ValueTask DisposeAsync() => Stubs.DisposeAsync();

    public sealed class Browser : IUrlLauncherService
    {
        public List<string> Opened { get; } = [];
        public Task OpenAsync(string url) { Opened.Add(url); return Task.CompletedTask; }
    }

    public sealed class Picker : IFilePickerService
    {
        public List<PickedFile> Next { get; } = [];
        public Task<IReadOnlyList<PickedFile>> PickFilesAsync(FilePickerRequest request) => Task.FromResult<IReadOnlyList<PickedFile>>(Next.ToList());
        public Task<IReadOnlyList<PickedFile>> PickPhotosAsync(int selectionLimit = 1) => Task.FromResult<IReadOnlyList<PickedFile>>(Next.Take(selectionLimit).ToList());
    }

    private sealed class LightTheme : IThemeService
    {
        public bool IsDarkMode { get; private set; }
        public void ApplyPersistedTheme() { }
        public void SetDarkMode(bool isDark) => IsDarkMode = isDark;
    }

    private sealed record ApiBaseUrl(string Value) : IApiBaseUrlAccessor
    {
        string IApiBaseUrlAccessor.ApiBaseUrl => Value;
    }

    private sealed class NoHaptics : IHapticFeedbackService
    {
        public void Perform() { }
    }

    /// <summary>The desktop's choice on Linux: browser checkout, no store.</summary>
    private sealed class CheckoutOnly : ICoinPurchaseRouter
    {
        public bool SupportsStoreIap => false;
        public bool SupportsFlutterwaveCheckout => true;
    }

    /// <summary>As on this machine: no app store.</summary>
    public sealed class NoStore : IIapService
    {
        public bool IsAvailable => false;
        public string? UnavailableReason => "In-app purchases are not available on this platform.";
        public Task<bool> ConnectAsync() => Task.FromResult(false);
        public Task<IReadOnlyList<IapProductInfo>> GetCoinPackProductsAsync(IReadOnlyList<string> productIds) => Task.FromResult<IReadOnlyList<IapProductInfo>>([]);
        public Task<IapPurchaseOutcome> PurchaseAsync(string productId) => Task.FromResult(new IapPurchaseOutcome { ErrorMessage = UnavailableReason });
        public Task<IReadOnlyList<IapSubscriptionOfferInfo>> GetSubscriptionOffersAsync(string productId) => Task.FromResult<IReadOnlyList<IapSubscriptionOfferInfo>>([]);
        public Task<IapPurchaseOutcome> PurchaseSubscriptionAsync(string productId, string offerToken) => PurchaseAsync(productId);
        public Task<IReadOnlyList<IapRestoredPurchase>> RestorePurchasesAsync() => Task.FromResult<IReadOnlyList<IapRestoredPurchase>>([]);
        public Task DisconnectAsync() => Task.CompletedTask;
    }

    /// <summary>
    /// A store where test code pays: each purchase is recorded in the store stand-in as paid (or,
    /// with <paramref name="pays"/> false, as unpaid) and its token handed back as the receipt.
    /// </summary>
    public sealed class TestPaidStore(AccountHarness harness, bool pays = true) : IIapService
    {
        public List<IapRestoredPurchase> Restorable { get; } = [];
        public bool IsAvailable => true;
        public string? UnavailableReason => null;
        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task<IReadOnlyList<IapProductInfo>> GetCoinPackProductsAsync(IReadOnlyList<string> productIds)
            => Task.FromResult<IReadOnlyList<IapProductInfo>>(productIds.Select(id => new IapProductInfo { ProductId = id, Name = id, Coins = IapProductCatalog.CoinsByProductId[id] }).ToList());

        public Task<IapPurchaseOutcome> PurchaseAsync(string productId) => Task.FromResult(new IapPurchaseOutcome { Success = true, Receipt = Record(productId, null) });

        public Task<IReadOnlyList<IapSubscriptionOfferInfo>> GetSubscriptionOffersAsync(string productId) => Task.FromResult<IReadOnlyList<IapSubscriptionOfferInfo>>([]);
        public Task<IapPurchaseOutcome> PurchaseSubscriptionAsync(string productId, string offerToken) => throw new NotSupportedException();
        public Task<IReadOnlyList<IapRestoredPurchase>> RestorePurchasesAsync() => Task.FromResult<IReadOnlyList<IapRestoredPurchase>>(Restorable);
        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>A purchase the store stand-in now holds; gives its token.</summary>
        public string Record(string productId, string? basePlanId)
        {
            var token = Guid.NewGuid().ToString("N");
            lock (harness.Store.Gate)
                harness.Store.StoreReceipts.Add(new StubStoreReceipt { PurchaseToken = token, ProductId = productId, BasePlanId = basePlanId, UserId = harness.UserId, Paid = pays });
            return token;
        }
    }
}

/*
 * Builds one signed-in test user on the running stubs and constructs ReaderViewModel and
 * CommentsViewModel from the real client services. All of them share that user's
 * AuthSessionService, the stub API client, one RecordingNavigation and one MemoryPreferences.
 * StartAsync must run first: it starts the stubs and signs in, and only then does the private
 * constructor wire the wallet, the reading service, and a local library and vault under a
 * temporary directory. OpenAsync and Until let tests wait out the view models' loads by polling
 * IsBusy. DisposeAsync stops the stubs and deletes the directory.
 */
using JalriTia.Client.Content;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.Security;
using JalriTia.Client.ViewModels;
using JalriTia.Tests.Stubs;
using JalriTia.Stubs;

namespace JalriTia.Tests.Reader;

/// <summary>
/// A signed-in reader on the in-process stand-ins, with the reader's and comments' view models built
/// from the app's own client services as App wires them; only the platform services (navigation,
/// preferences, screen protection, immersive mode, haptics, device keys) are small stand-ins here.
/// </summary>
public sealed class ReaderHarness : IAsyncDisposable
{
    /// <summary>
    /// A separate temporary directory per harness keeps library and vault files from leaking
    /// between tests. It is removed in DisposeAsync.
    /// </summary>
    private readonly DirectoryInfo _root = Directory.CreateTempSubdirectory("reader-test-");

    private ReaderHarness(RunningStubs stubs, RunningStubs.Device device)
    {
        Stubs = stubs;
        Device = device;
        // The library and the vault each get their own subfolder of the temporary root.
        Library = new LocalLibraryStore(Path.Combine(_root.FullName, "library"));
        Wallet = new WalletService(stubs.Api, device.Auth);
        Reading = new ChapterReadingService(stubs.Api, device.Auth,
            new LocalContentVaultService(new FixedVaultKey(), Path.Combine(_root.FullName, "vault")), new IntactDevice(), new NoDeviceKey());
    }

    public RunningStubs Stubs { get; }
    public RunningStubs.Device Device { get; }
    /// <summary>
    /// Store is the stub server's in-memory data. Tests lock its Gate around every read or change,
    /// as GiveCoins does.
    /// </summary>
    public StubStore Store => Stubs.Server.Store;
    public LocalLibraryStore Library { get; }
    public WalletService Wallet { get; }
    public ChapterReadingService Reading { get; }
    public RecordingNavigation Navigation { get; } = new();
    public MemoryPreferences Preferences { get; } = new();

    /// <summary>Stand-ins started and <paramref name="userName"/> signed in (an unknown name signs up with an empty wallet).</summary>
    public static async Task<ReaderHarness> StartAsync(string userName = "ngozi_reads")
    {
        var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice(userName);
        // Throwing here keeps a test from running with a null CurrentSession, which UserId
        // dereferences with the null-forgiving operator.
        if (!await device.Auth.SignInAsync())
            throw new InvalidOperationException($"{userName} could not sign in");
        return new ReaderHarness(stubs, device);
    }

    public long UserId => Device.Auth.CurrentSession!.UserId;

    /// <summary>Coins given by test code, as a grant in the stand-in's ledger.</summary>
    public void GiveCoins(int coins)
    {
        // The grant row is added under Gate and counts toward the balance the wallet later
        // reports. For example, GiveCoins(50) followed by a 30-coin unlock leaves 20.
        lock (Store.Gate)
            Store.LedgerTxns.Add(new StubLedgerTxn { TxnId = Store.NewId(), UserId = UserId, TxnType = "AdminGrant", CoinAmount = coins, CreatedAt = DateTime.UtcNow });
    }

    /// <summary>
    /// Each call makes a new view model. Because all of them share Preferences, a second reader
    /// sees settings saved by the first.
    /// </summary>
    public ReaderViewModel NewReader() => new(Reading, new ChapterPaginationService(), Wallet, Library, new WatermarkService(), Device.Auth,
        new NoScreenProtection(), new NoImmersiveMode(), Stubs.Api, Navigation, new NoHaptics(), Preferences);

    public CommentsViewModel NewComments() => new(Stubs.Api, Device.Auth, Navigation);

    /// <summary>Opens the reader on a chapter as the title page does (ChapterRouteResolver's query) and waits for the load.</summary>
    public async Task<ReaderViewModel> OpenAsync(long chapterId, long titleId, long editionId, int chapterIndex, string titleSlug)
    {
        var reader = NewReader();
        // The keys and value types follow the title page's query. titleSlug also fills titleName,
        // and chapterIndex counts from 1 in these tests.
        reader.ApplyQueryAttributes(new Dictionary<string, object>
        {
            ["chapterId"] = chapterId, ["titleId"] = titleId, ["editionId"] = editionId, ["chapterIndex"] = chapterIndex,
            ["titleName"] = titleSlug, ["titleSlug"] = titleSlug, ["editionFormat"] = "Serialized",
        });
        // The harness polls IsBusy instead of awaiting the load, and Until gives up after about
        // ten seconds.
        await Until(() => !reader.IsBusy);
        return reader;
    }

    /// <summary>A fresh reader on a chapter of The Salt Road's first edition.</summary>
    public Task<ReaderViewModel> NewReaderOnAsync(long chapterId) => OpenAsync(chapterId, 1, 101, 1, "the-salt-road");

    /// <summary>
    /// Checks the condition, then waits 20 ms between checks. A condition that is already true
    /// returns with no delay. Once more than 10 000 ms have passed, it throws TimeoutException
    /// instead of hanging.
    /// </summary>
    public static async Task Until(Func<bool> condition)
    {
        for (var waited = 0; !condition(); waited += 20)
        {
            if (waited > 10_000)
                throw new TimeoutException("The condition did not come true within 10 s");
            await Task.Delay(20);
        }
    }

    public async ValueTask DisposeAsync()
    {
        await Stubs.DisposeAsync();
        // The stubs are stopped before the directory they may still touch is deleted.
        _root.Delete(recursive: true);
    }

    /// <summary>
    /// Records each GoToAsync call in order instead of navigating, so tests can read the route and
    /// query a view model asked for. GoToMainSectionAsync records the same way with no parameters.
    /// GoBackAsync does nothing, so CanGoBack only reports whether anything was visited.
    /// </summary>
    public sealed class RecordingNavigation : INavigationService
    {
        public List<(string Route, IDictionary<string, object>? Parameters)> Visits { get; } = [];
        public bool CanGoBack => Visits.Count > 0;
        public Task GoToAsync(string route, IDictionary<string, object>? parameters = null) { Visits.Add((route, parameters)); return Task.CompletedTask; }
        public Task GoToMainSectionAsync(string route) => GoToAsync(route);
        public Task GoBackAsync() => Task.CompletedTask;
    }

    public sealed class MemoryPreferences : IPreferencesStore
    {
        private readonly Dictionary<string, object?> _values = [];
        /// <summary>
        /// Get returns the default both for a missing key and for a stored value of another type.
        /// </summary>
        public T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        public void Set<T>(string key, T value) => _values[key] = value;
    }

    private sealed class FixedVaultKey : IDeviceVaultKeyProvider
    {
        /// <summary>
        /// Every call returns a new 32-byte array with the same content, so chapters written to the
        /// vault in a run can be read back in that run.
        /// </summary>
        public Task<byte[]> GetOrCreateKeyAsync() => Task.FromResult(new byte[32]);
    }

    private sealed class IntactDevice : IDeviceIntegrityService
    {
        public bool IsCompromised() => false;
    }

    /// <summary>
    /// Any use of the device identity key throws NotSupportedException, so a test that reaches that
    /// path fails at once.
    /// </summary>
    private sealed class NoDeviceKey : IDeviceIdentityKeyService
    {
        public Task<string> GetOrCreatePublicKeyBase64Async() => throw new NotSupportedException();
        public Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64) => throw new NotSupportedException();
    }

    private sealed class NoScreenProtection : IScreenProtectionService
    {
        /// <summary>
        /// Subscriptions are discarded, so the reader's screen protection never raises a capture in
        /// these tests.
        /// </summary>
        public event Action? ScreenCaptureDetected { add { } remove { } }
        public void Enable() { }
        public void Disable() { }
    }

    private sealed class NoImmersiveMode : IImmersiveModeService
    {
        public void EnterFullScreen() { }
        public void ExitFullScreen() { }
    }

    private sealed class NoHaptics : IHapticFeedbackService
    {
        public void Perform() { }
    }
}

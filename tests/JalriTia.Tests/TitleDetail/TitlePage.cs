/*
 * Builds the title page view model with the services the app uses, connected to a freshly started
 * stub server and signed in as a seeded user. OpenAsync starts the stubs, signs in, seeds reading
 * progress under the store's Gate lock, and applies the slug. It then waits for loading to end.
 * Navigation, browser and share calls are recorded in lists for the tests to check. DisposeAsync
 * stops the stubs and then deletes the temporary library folder.
 */
using JalriTia.Client.Configuration;
using JalriTia.Client.Content;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.ViewModels;
using JalriTia.Stubs;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.TitleDetail;

/// <summary>
/// The title page and the author page as the app builds them, against the in-process stand-ins, signed
/// in as a seeded user; the platform services (navigation, browser, clipboard) record what they were asked.
/// </summary>
public sealed class TitlePage : IAsyncDisposable
{
    /// <summary>
    /// Each page gets its own temporary folder, so library files never carry over between tests.
    /// </summary>
    private readonly DirectoryInfo _libraryRoot = Directory.CreateTempSubdirectory("title-page-");

    private TitlePage(RunningStubs stubs, RunningStubs.Device device)
    {
        Stubs = stubs;
        Device = device;
        Wallet = new WalletService(stubs.Api, device.Auth);
        Library = new LocalLibraryStore(_libraryRoot.FullName);
        // Browser, Navigation and Share come from property initializers, which run before this
        // constructor body, so they are already set here.
        ViewModel = new TitleDetailViewModel(stubs.Api, Wallet, device.Auth, new NoHaptics(), Browser, Navigation, Library, Share);
    }

    public RunningStubs Stubs { get; }
    public RunningStubs.Device Device { get; }
    public WalletService Wallet { get; }
    public LocalLibraryStore Library { get; }
    public RecordingNavigation Navigation { get; } = new();
    public RecordingBrowser Browser { get; } = new();
    public RecordingShare Share { get; } = new();
    public TitleDetailViewModel ViewModel { get; }
    /// <summary>
    /// Only valid after sign-in; before it, CurrentSession is null and this throws.
    /// </summary>
    public long UserId => Device.Auth.CurrentSession!.UserId;

    /// <summary>Opens the page signed in as the user, who has read the given chapters at the given times.</summary>
    public static async Task<TitlePage> OpenAsync(string slug, string userName = "ngozi_reads", (long ChapterId, string At)[]? progress = null)
    {
        var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice(userName);
        await device.Auth.SignInAsync();
        // Progress is written before the page exists, so the first load already sees it.
        // DateTime.Parse turns the trailing Z into local time, and ToUniversalTime converts it
        // back to UTC.
        lock (stubs.Server.Store.Gate)
            foreach (var (chapterId, at) in progress ?? [])
                stubs.Server.Store.ReadingProgress.Add(new StubReadingProgress { UserId = device.Auth.CurrentSession!.UserId, ChapterId = chapterId, LastTouchedAtUtc = DateTime.Parse(at).ToUniversalTime() });
        var page = new TitlePage(stubs, device);
        page.ViewModel.ApplyQueryAttributes(new Dictionary<string, object> { ["slug"] = slug });
        // ApplyQueryAttributes starts the load, and this polls until IsBusy is false.
        await Until(() => !page.ViewModel.IsBusy);
        return page;
    }

    /// <summary>
    /// Creates a new author view model on each call. It shares this page's navigation and browser
    /// recordings and reads the API base URL from the stub server.
    /// </summary>
    public AuthorViewModel AuthorPage() => new(Stubs.Api, Navigation, new ApiBase(Stubs.Server.ApiBaseUrl), Browser);

    public static async Task Until(Func<bool> condition, int seconds = 15)
    {
        // Checks the condition every 50 ms. With the default of 15 s, it throws when the counter
        // reaches 15050, after 301 delays. Since Task.Delay can overrun, the real wait may be
        // longer.
        for (var waited = 0; !condition(); waited += 50)
        {
            if (waited > seconds * 1000)
                throw new TimeoutException("The condition never held");
            await Task.Delay(50);
        }
    }

    public async ValueTask DisposeAsync()
    {
        // The stubs are stopped before the folder is deleted.
        await Stubs.DisposeAsync();
        _libraryRoot.Delete(recursive: true);
    }

    public sealed class RecordingNavigation : INavigationService
    {
        /// <summary>
        /// Visits hold each route and its parameters in call order. GoToMainSectionAsync records
        /// its route with null parameters.
        /// </summary>
        public List<(string Route, IDictionary<string, object>? Parameters)> Visits { get; } = [];
        public bool CanGoBack => false;
        public Task GoToAsync(string route, IDictionary<string, object>? parameters = null) { Visits.Add((route, parameters)); return Task.CompletedTask; }
        public Task GoToMainSectionAsync(string route) => GoToAsync(route);
        public Task GoBackAsync() => Task.CompletedTask;
    }

    public sealed class RecordingBrowser : IUrlLauncherService
    {
        public List<string> Opened { get; } = [];
        public Task OpenAsync(string url) { Opened.Add(url); return Task.CompletedTask; }
    }

    public sealed class RecordingShare : IShareService
    {
        public List<(string Url, string Title)> Shared { get; } = [];
        /// <summary>
        /// Records the link and always reports success.
        /// </summary>
        public Task<bool> ShareLinkAsync(string url, string title) { Shared.Add((url, title)); return Task.FromResult(true); }
    }

    private sealed class NoHaptics : IHapticFeedbackService
    {
        public void Perform() { }
    }

    /// <summary>
    /// The positional ApiBaseUrl property implements the interface, so this record is all the
    /// author view model needs.
    /// </summary>
    private sealed record ApiBase(string ApiBaseUrl) : IApiBaseUrlAccessor;
}

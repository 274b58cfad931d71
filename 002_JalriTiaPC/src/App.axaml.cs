/*
 * Starts the desktop app: once Avalonia finishes initializing under a classic desktop lifetime, it
 * builds the dependency-injection container, writes a startup diagnostic report, applies the saved
 * theme and shows the login window. Building the container reads appsettings.json into an
 * AppSetting, registers the HTTP clients, and picks platform-specific vault-key, screen-protection
 * and purchase services by operating system. It also registers the view models, then registers
 * navigation routes on the built provider and starts the security incident responder. The
 * offline-audio cache sweep runs during building, before any service is resolved.
 */
using System;
using System.Net.Http;
using System.IO;
using JalriTia.Client.Auth;
using JalriTia.Client.Configuration;
using JalriTia.Client.Content;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Purchases;
using JalriTia.Client.Security;
using JalriTia.Client.Services;
using JalriTia.Client.ViewModels;
using JalriTia.Client.Theming;
using JalriTia.PC.Services.Auth;
using JalriTia.PC.Services.Content;
using JalriTia.PC.Services.Platform;
using JalriTia.PC.Services.Navigation;
using JalriTia.PC.Services.Security;
using JalriTia.PC.Services.Purchases;
using JalriTia.PC.Services.Theming;
using JalriTia.PC.Services.Api;
using JalriTia.PC.ViewModels.Shell;
using JalriTia.PC.Views;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace JalriTia.PC;

public class App : Application
{
    /// <summary>
    /// Set only when the lifetime is a classic desktop one; under any other lifetime it stays null.
    /// </summary>
    IServiceProvider? _services;

    public override void Initialize()
    {
        // Loads the markup paired with this class so its styles and resources exist before
        // framework initialization completes.
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Under any other lifetime no container is built and no window is shown; only the base
        // call runs.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Built first because the report, the theme and the login view all resolve from it.
            _services = BuildServiceProvider();
            // Resolves the same AppSetting instance that was registered while building, not a
            // fresh read of the configuration.
            JalriTia.PC.Services.Diagnostics.DiagnosticReportWriter.WriteStartupReport(Program.LogPath, _services.GetRequiredService<AppSetting>());
            Log.Information("Avalonia application framework initialization completed.");
            _services.GetRequiredService<IThemeService>().ApplyPersistedTheme();

            // LoginViewModel is transient, so this gets a new instance; the view also receives the
            // provider so it can resolve further services itself.
            LoginView loginView = new(_services.GetRequiredService<LoginViewModel>(), _services);
            desktop.MainWindow = loginView;
        }

        base.OnFrameworkInitializationCompleted();
    }

    internal IServiceProvider BuildServiceProvider()
    {
        // The base path is the executable's folder, not the working directory, and optional: false
        // makes Build throw when appsettings.json is missing, which aborts startup.
        IConfiguration configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: false)
            .Build();

        // Built by hand before the container exists so the generated AppSetting can be registered
        // as a ready instance; this same generator object is registered below.
        IAppSettingGeneratorService appSettingGeneratorService = new AppSettingGeneratorService(configuration);
        AppSetting appSetting = appSettingGeneratorService.Generate();

        ServiceCollection services = [];
        services.AddLogging(logging => logging.AddSerilog());
        services.AddSingleton(appSetting);
        services.AddSingleton<IAppSettingGeneratorService>(appSettingGeneratorService);
        // The AppSetting object also serves as IApiBaseUrlAccessor, so both registrations hand out
        // one instance.
        services.AddSingleton<IApiBaseUrlAccessor>(appSetting);
        // The factory runs on first resolve and one client is then shared by all consumers; a
        // relative or malformed ApiBaseUrl makes the Uri constructor throw at that point.
        services.AddSingleton<HttpClient>(_ => new HttpClient
        {
            BaseAddress = new Uri(appSetting.ApiBaseUrl)
        });
        services.AddSingleton<IJalriTiaApiClient, JalriTiaApiClient>();
        // A second client is assigned to a static outside the container and created immediately,
        // so a bad ApiBaseUrl throws here while building.
        JalriTia.PC.Behaviors.CoverImageLoader.Client = new HttpClient
        {
            BaseAddress = new Uri(appSetting.ApiBaseUrl)
        };
        services.AddSingleton<ITokenStore, FileTokenStore>();
        services.AddSingleton<IDeviceIdentifierProvider, FileDeviceIdentifierProvider>();
        services.AddSingleton<IB2CAuthService, B2CAuthService>();
        services.AddSingleton<IAuthSessionService, AuthSessionService>();
        services.AddSingleton<IChapterPaginationService, ChapterPaginationService>();
        services.AddSingleton<IWatermarkService, WatermarkService>();

        // One root shared by the content vault, library store, preferences store and audiobook
        // cache; for example LocalApplicationData plus JalriTia and PC.
        string appRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalriTia", "PC");
        // Runs before the provider exists, so no service that uses the cache has been created yet.
        CleanupOrphanedOfflineAudioCache(appRoot);
        // Reads MainWindow each time it is called rather than now, because MainWindow is assigned
        // only after this method returns.
        Func<Avalonia.Controls.Window?> windowAccessor = () => Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime life
            ? life.MainWindow
            : null;
        // Each branch registers one implementation per platform interface. Windows gets DPAPI
        // keys, window-based screen protection and native purchases with paste fallback; macOS
        // gets Keychain keys, no screen protection and no paste fallback; other systems get
        // unsupported key services, a null purchase service and paste fallback only.
        if (OperatingSystem.IsWindows())
        {
            services.AddSingleton<IDeviceVaultKeyProvider, WindowsDpapiVaultKeyProvider>();
            services.AddSingleton<IDeviceIdentityKeyService, WindowsDpapiDeviceIdentityKeyService>();
            services.AddSingleton<IScreenProtectionService>(_ => new WindowsScreenProtectionService(windowAccessor));
            services.AddSingleton<IIapService, DeferredWindowsStoreIapService>();
            services.AddSingleton<ICoinPurchaseRouter>(_ => new StaticCoinPurchaseRouter(useNativeInApp: true, supportsPasteFallback: true));
        }
        else if (OperatingSystem.IsMacOS())
        {
            services.AddSingleton<IDeviceVaultKeyProvider, MacKeychainVaultKeyProvider>();
            services.AddSingleton<IDeviceIdentityKeyService, MacKeychainDeviceIdentityKeyService>();
            services.AddSingleton<IScreenProtectionService, NoOpScreenProtectionService>();
            services.AddSingleton<IIapService, DeferredMacStoreIapService>();
            services.AddSingleton<ICoinPurchaseRouter>(_ => new StaticCoinPurchaseRouter(useNativeInApp: true, supportsPasteFallback: false));
        }
        else
        {
            services.AddSingleton<IDeviceVaultKeyProvider, UnsupportedVaultKeyProvider>();
            services.AddSingleton<IDeviceIdentityKeyService, UnsupportedDeviceIdentityKeyService>();
            services.AddSingleton<IScreenProtectionService, NoOpScreenProtectionService>();
            services.AddSingleton<IIapService, NullIapService>();
            services.AddSingleton<ICoinPurchaseRouter>(_ => new StaticCoinPurchaseRouter(useNativeInApp: false, supportsPasteFallback: true));
        }
        // The factory is needed to pass appRoot; the key provider it receives is whichever the
        // platform branch registered.
        services.AddSingleton<ILocalContentVaultService>(sp => new LocalContentVaultService(
            sp.GetRequiredService<IDeviceVaultKeyProvider>(),
            appRoot));
        services.AddSingleton<IDeviceIntegrityService, NoOpDeviceIntegrityService>();
        services.AddSingleton<IChapterReadingService, ChapterReadingService>();
        services.AddSingleton<ILocalLibraryStore>(_ => new LocalLibraryStore(appRoot));
        services.AddSingleton<ISecurityIncidentResponder, SecurityIncidentResponder>();
        services.AddSingleton<IWalletService, WalletService>();
        services.AddSingleton<IThemeService, AvaloniaThemeService>();
        // Registered as its concrete type and then aliased, so INavigationService and
        // AvaloniaNavigationService resolve to one instance and the routes added below are visible
        // through the interface.
        services.AddSingleton<AvaloniaNavigationService>();
        services.AddSingleton<INavigationService>(sp => sp.GetRequiredService<AvaloniaNavigationService>());
        services.AddSingleton<IUrlLauncherService, AvaloniaUrlLauncherService>();
        services.AddSingleton<IShareService, AvaloniaShareService>();
        services.AddSingleton<IHapticFeedbackService, AvaloniaHapticFeedbackService>();
        services.AddSingleton<IMainThreadDispatcher, AvaloniaMainThreadDispatcher>();
        services.AddSingleton<IPreferencesStore>(_ => new AvaloniaPreferencesStore(appRoot));
        services.AddSingleton<IFilePickerService>(_ => new AvaloniaFilePickerService(windowAccessor));
        services.AddSingleton<IDeviceInfoProvider, PcDeviceInfoProvider>();
        services.AddSingleton<IImmersiveModeService, AvaloniaImmersiveModeService>();
        // Singleton view models keep their state for the app's lifetime; transient ones are
        // created anew on each resolve.
        services.AddTransient<LoginViewModel>();
        services.AddSingleton<DiscoverViewModel>();
        services.AddSingleton<ExploreViewModel>();
        services.AddSingleton<LibraryViewModel>();
        services.AddSingleton<WalletViewModel>();
        services.AddSingleton<ProfileViewModel>();
        services.AddTransient<ShellViewModel>();
        services.AddTransient<TitleDetailViewModel>();
        services.AddTransient<AuthorViewModel>();
        services.AddTransient<ReaderViewModel>();
        services.AddTransient<CommentsViewModel>();
        services.AddTransient<NotificationsViewModel>();
        services.AddTransient<SupportViewModel>();
        services.AddTransient<SubscriptionViewModel>();
        services.AddTransient<KycViewModel>();
        services.AddTransient<ComicReaderViewModel>();
        // An explicit factory supplies the cache path string, which the container cannot inject;
        // that path is the parent of the offline-audio folder swept at startup.
        services.AddTransient<AudiobookPlayerViewModel>(sp => new AudiobookPlayerViewModel(
            sp.GetRequiredService<IChapterReadingService>(),
            sp.GetRequiredService<IWalletService>(),
            sp.GetRequiredService<ILocalLibraryStore>(),
            sp.GetRequiredService<INavigationService>(),
            System.IO.Path.Combine(appRoot, "cache")));
        services.AddTransient<AuthorTitlesViewModel>();
        services.AddTransient<AuthorTitleDetailViewModel>();
        services.AddTransient<AuthorQuickEditViewModel>();

        ServiceProvider provider = services.BuildServiceProvider();

        // Routes map names to view-model types and are added on the built provider, since the
        // service instance only exists after BuildServiceProvider.
        AvaloniaNavigationService nav = provider.GetRequiredService<AvaloniaNavigationService>();
        nav.RegisterRoute("discover", typeof(DiscoverViewModel));
        nav.RegisterRoute("explore", typeof(ExploreViewModel));
        nav.RegisterRoute("library", typeof(LibraryViewModel));
        nav.RegisterRoute("wallet", typeof(WalletViewModel));
        nav.RegisterRoute("profile", typeof(ProfileViewModel));
        nav.RegisterRoute("titledetail", typeof(TitleDetailViewModel));
        nav.RegisterRoute("author", typeof(AuthorViewModel));
        nav.RegisterRoute("reader", typeof(ReaderViewModel));
        nav.RegisterRoute("comments", typeof(CommentsViewModel));
        nav.RegisterRoute("notifications", typeof(NotificationsViewModel));
        nav.RegisterRoute("support", typeof(SupportViewModel));
        nav.RegisterRoute("subscription", typeof(SubscriptionViewModel));
        nav.RegisterRoute("kyc", typeof(KycViewModel));
        nav.RegisterRoute("comicreader", typeof(ComicReaderViewModel));
        nav.RegisterRoute("audiobookplayer", typeof(AudiobookPlayerViewModel));
        nav.RegisterRoute("authortitles", typeof(AuthorTitlesViewModel));
        nav.RegisterRoute("authortitledetail", typeof(AuthorTitleDetailViewModel));
        nav.RegisterRoute("authorquickedit", typeof(AuthorQuickEditViewModel));

        // Started before the provider is returned, so the responder is created and listening
        // before any window is shown.
        ISecurityIncidentResponder securityIncidents = provider.GetRequiredService<ISecurityIncidentResponder>();
        securityIncidents.StartListening();

        return provider;
    }

    /// <summary>
    /// Deletes any files left behind in <c>cache/offline-audio</c> by an
    /// earlier session. Failures are logged as warnings and otherwise
    /// ignored.
    /// </summary>
    static void CleanupOrphanedOfflineAudioCache(string appRoot)
    {
        string cacheDir = System.IO.Path.Combine(appRoot, "cache", "offline-audio");
        try
        {
            // A missing folder is not an error and ends the sweep quietly.
            if (!System.IO.Directory.Exists(cacheDir))
            {
                return;
            }
            // Only files directly in the folder are enumerated; subfolders and their contents
            // stay.
            foreach (string file in System.IO.Directory.EnumerateFiles(cacheDir))
            {
                // A per-file catch lets one locked or protected file fail without stopping the
                // rest of the sweep.
                try
                {
                    System.IO.File.Delete(file);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, "Startup offline-audio cache sweep: could not delete {Path}", file);
                }
            }
        }
        catch (Exception ex)
        {
            // The outer catch covers failures outside a single delete, such as enumerating the
            // folder.
            Log.Warning(ex, "Startup offline-audio cache sweep failed for {Path}", cacheDir);
        }
    }
}

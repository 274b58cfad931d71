using Xunit;
using System.Security.Cryptography;
using JalriTia.Client.Content;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Security;
using JalriTia.Client.ViewModels;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Media;

/// <summary>
/// A signed-in desktop install wired as App wires the reading side: ChapterReadingService over the
/// API client, the vault and library under one app root, the wallet, and navigation that records
/// where it was sent. Its device keys are held in memory here, where Windows keeps them under DPAPI.
/// </summary>
public sealed class ReadingDevice : IDisposable
{
    private ReadingDevice(RunningStubs stubs, RunningStubs.Device device, IDeviceIdentityKeyService identityKey, IDeviceVaultKeyProvider vaultKey)
    {
        Device = device;
        Vault = new LocalContentVaultService(vaultKey, Root.FullName);
        Reading = new ChapterReadingService(stubs.Api, device.Auth, Vault, new SoundDevice(), identityKey);
        Library = new LocalLibraryStore(Root.FullName);
        Wallet = new WalletService(stubs.Api, device.Auth);
    }

    public DirectoryInfo Root { get; } = Directory.CreateTempSubdirectory("jalritia-app-");
    public RunningStubs.Device Device { get; }
    public LocalContentVaultService Vault { get; }
    public ChapterReadingService Reading { get; }
    public LocalLibraryStore Library { get; }
    public WalletService Wallet { get; }
    public RecordingNavigation Navigation { get; } = new();
    public string CacheRoot => Path.Combine(Root.FullName, "cache");

    public static async Task<ReadingDevice> SignInAsync(RunningStubs stubs, string userName = "ngozi_reads",
        IDeviceIdentityKeyService? identityKey = null, IDeviceVaultKeyProvider? vaultKey = null)
    {
        var device = stubs.NewDevice(userName);
        Assert.True(await device.Auth.SignInAsync());
        var keys = new InMemoryDeviceKeys();
        return new ReadingDevice(stubs, device, identityKey ?? keys, vaultKey ?? keys);
    }

    public void Dispose() => Root.Delete(recursive: true);

    /// <summary>The query the app passes to a chapter route (ChapterRouteResolver's keys).</summary>
    public static Dictionary<string, object> ChapterQuery(long chapterId, long titleId, long editionId, int chapterIndex, string format) => new()
    {
        ["chapterId"] = chapterId, ["titleId"] = titleId, ["editionId"] = editionId, ["chapterIndex"] = chapterIndex,
        ["titleName"] = "Title", ["titleSlug"] = "title", ["editionFormat"] = format,
    };

    /// <summary>Waits for the load a view model started on its own (ApplyQueryAttributes discards its task).</summary>
    public static async Task SettledAsync(BaseViewModel viewModel)
    {
        for (var waited = 0; viewModel.IsBusy && waited < 10_000; waited += 20)
            await Task.Delay(20, TestContext.Current.CancellationToken);
        Assert.False(viewModel.IsBusy);
    }

    /// <summary>The device's RSA-2048 identity key and AES-256 vault key, kept in memory.</summary>
    public sealed class InMemoryDeviceKeys : IDeviceIdentityKeyService, IDeviceVaultKeyProvider
    {
        private readonly RSA _identity = RSA.Create(2048);
        private readonly byte[] _vaultKey = RandomNumberGenerator.GetBytes(32);

        public Task<string> GetOrCreatePublicKeyBase64Async() => Task.FromResult(Convert.ToBase64String(_identity.ExportSubjectPublicKeyInfo()));

        public Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64)
            => Task.FromResult(Convert.ToHexString(_identity.Decrypt(Convert.FromBase64String(encryptedContentKeyBase64), RSAEncryptionPadding.OaepSHA256)));

        public Task<byte[]> GetOrCreateKeyAsync() => Task.FromResult(_vaultKey);
    }

    public sealed class RecordingNavigation : INavigationService
    {
        public List<(string Route, IDictionary<string, object>? Parameters)> Visits { get; } = [];
        public bool CanGoBack => Visits.Count > 0;
        public Task GoToAsync(string route, IDictionary<string, object>? parameters = null) { Visits.Add((route, parameters)); return Task.CompletedTask; }
        public Task GoToMainSectionAsync(string route) => GoToAsync(route);
        public Task GoBackAsync() { Visits.Add(("..", null)); return Task.CompletedTask; }
    }

    public sealed class NoScreenProtection : IScreenProtectionService
    {
        public event Action? ScreenCaptureDetected { add { } remove { } }
        public void Enable() { }
        public void Disable() { }
    }

    private sealed class SoundDevice : IDeviceIntegrityService
    {
        public bool IsCompromised() => false;
    }
}

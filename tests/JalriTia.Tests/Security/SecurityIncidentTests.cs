/*
 * Checks what SecurityIncidentResponder does when screen protection reports a capture. Cached
 * vault content is removed and offline flags in the local library are cleared. Only with a
 * signed-in session is an incident also sent to the stub server. Each test first writes one
 * chapter into the vault and library under its own temporary directory. It then builds a responder
 * over CaptureRaisingScreenProtection and calls StartListening, and RaiseCapture fires the event
 * the responder listens to. Tests poll for the response's effect before asserting.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Platform;
using JalriTia.Client.Security;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Security;

/// <summary>The screen-capture response: SecurityIncidentResponder wired to the screen protection as App wires it.</summary>
public sealed class SecurityIncidentTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own directory, vault and
    /// library, and Dispose deletes them.
    /// </summary>
    private readonly DirectoryInfo _root = Directory.CreateTempSubdirectory("incident-test-");
    private readonly CaptureRaisingScreenProtection _screen = new();
    private readonly LocalContentVaultService _vault;
    private readonly LocalLibraryStore _library;

    public SecurityIncidentTests()
    {
        _vault = new LocalContentVaultService(new FixedVaultKey(), _root.FullName);
        _library = new LocalLibraryStore(_root.FullName);
    }

    public void Dispose() => _root.Delete(recursive: true);

    private async Task<SecurityIncidentResponder> ListeningResponderAsync(RunningStubs stubs, RunningStubs.Device device)
    {
        // The expiry is a day ahead, so the entry still counts as cached before the capture.
        await _vault.SaveEncryptedAsync(1001, "00", "00", DateTime.UtcNow.AddDays(1));
        await _library.UpsertAsync(new LocalLibraryEntry { ChapterId = 1001, ChapterTitle = "The Well at Agadez", IsDownloadedOffline = true });
        // This confirms the setup really cached the chapter, so a later false result comes from
        // the wipe.
        Assert.True(await _vault.IsCachedAsync(1001));
        var responder = new SecurityIncidentResponder(_screen, _vault, _library, stubs.Api, device.Auth, new LinuxDevice());
        responder.StartListening();
        return responder;
    }

    private static async Task UntilAsync(Func<bool> done)
    {
        // Polls every 50 ms, up to 100 times (about 5 s), then returns without failing and leaves
        // the assertions to report what did not happen.
        for (var wait = 0; !done() && wait < 100; wait++)
            await Task.Delay(50, TestContext.Current.CancellationToken);
    }

    [Fact]
    public async Task ACaptureWipesTheVaultClearsDownloadFlagsAndReportsTheIncident()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice();
        await device.Auth.SignInAsync();
        var responder = await ListeningResponderAsync(stubs, device);
        responder.StartListening(); // a second start must not answer one capture twice

        _screen.RaiseCapture();
        await UntilAsync(() => stubs.Server.Store.SecurityIncidents.Count > 0);

        Assert.False(await _vault.IsCachedAsync(1001));
        Assert.False((await _library.GetAsync(1001))!.IsDownloadedOffline);
        // Assert.Single also shows that calling StartListening twice produced one incident, not
        // two.
        var incident = Assert.Single(stubs.Server.Store.SecurityIncidents);
        var session = device.Auth.CurrentSession!;
        // The incident carries the session's user and session ids and the platform and detail from
        // LinuxDevice.
        Assert.Equal((session.UserId, session.SessionId, "Linux", "test box"), (incident.UserId, incident.SessionId, incident.Platform, incident.Detail));
    }

    [Fact]
    public async Task ACaptureWhileSignedOutStillWipesButReportsNothing()
    {
        await using var stubs = await RunningStubs.StartAsync();
        // This device never signs in, so there is no session to report with, yet the wipe must
        // still run.
        await ListeningResponderAsync(stubs, stubs.NewDevice());

        _screen.RaiseCapture();
        // Waits on the library flag, since no incident will appear to wait for.
        await UntilAsync(() => _library.GetAsync(1001).Result?.IsDownloadedOffline == false);

        Assert.False(await _vault.IsCachedAsync(1001));
        Assert.False((await _library.GetAsync(1001))!.IsDownloadedOffline);
        Assert.Empty(stubs.Server.Store.SecurityIncidents);
    }

    /// <summary>The Windows service raises ScreenCaptureDetected; here the test does.</summary>
    private sealed class CaptureRaisingScreenProtection : IScreenProtectionService
    {
        public event Action? ScreenCaptureDetected;
        public void Enable() { }
        public void Disable() { }
        public void RaiseCapture() => ScreenCaptureDetected?.Invoke();
    }

    private sealed class FixedVaultKey : IDeviceVaultKeyProvider
    {
        public Task<byte[]> GetOrCreateKeyAsync() => Task.FromResult(new byte[32]);
    }

    private sealed class LinuxDevice : IDeviceInfoProvider
    {
        public string Platform => "Linux";
        public string DeviceDetail => "test box";
    }
}

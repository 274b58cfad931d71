using JalriTia.Client.Auth;
using JalriTia.Client.Content;
using JalriTia.Client.Platform;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.AccountabilityDtos;
using Serilog;

namespace JalriTia.Client.Security;

/// <summary>
/// Registered as a <see cref="IScreenProtectionService.ScreenCaptureDetected"/> handler.
/// On detection: immediately wipes all offline reader downloads and clears the
/// downloaded flags in LocalLibraryStore, then POSTs an incident report to the API.
/// No user interaction is required — this is a silent, automatic response.
/// </summary>
public class SecurityIncidentResponder : ISecurityIncidentResponder
{
    private readonly IScreenProtectionService _screenProtection;
    private readonly ILocalContentVaultService _vault;
    private readonly ILocalLibraryStore _library;
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IDeviceInfoProvider _deviceInfo;
    private bool _isListening;

    public SecurityIncidentResponder(
        IScreenProtectionService screenProtection,
        ILocalContentVaultService vault,
        ILocalLibraryStore library,
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        IDeviceInfoProvider deviceInfo)
    {
        _screenProtection = screenProtection;
        _vault = vault;
        _library = library;
        _api = api;
        _authSession = authSession;
        _deviceInfo = deviceInfo;
    }

    public void StartListening()
    {
        if (_isListening) return;
        _isListening = true;
        _screenProtection.ScreenCaptureDetected += OnScreenCaptureDetected;
    }

    private async void OnScreenCaptureDetected()
    {
        Log.Warning("SecurityIncidentResponder: screen capture detected — wiping all offline downloads");

        // Wipe the offline content vault, then clear the downloaded flags so
        // the Library screen no longer shows any item as offline-ready.
        try
        {
            await _vault.WipeAllAsync();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SecurityIncidentResponder: vault wipe failed");
        }

        try
        {
            await _library.ClearAllDownloadFlagsAsync();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SecurityIncidentResponder: clearing download flags failed");
        }

        await ReportToApiAsync();
    }

    private async Task ReportToApiAsync()
    {
        try
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (string.IsNullOrEmpty(accessToken)) return;

            await _api.ReportSecurityIncidentAsync(new ReportSecurityIncidentViewModel
            {
                Platform = _deviceInfo.Platform,
                Detail = _deviceInfo.DeviceDetail
            }, accessToken);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SecurityIncidentResponder.ReportToApiAsync failed");
        }
    }
}

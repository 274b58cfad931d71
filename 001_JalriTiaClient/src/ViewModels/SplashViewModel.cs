/*
 * Splash screen view model that sets the page title and asks the injected auth session service to
 * restore a session, returning its result, or false after logging any exception the restore
 * throws.
 */
using System;
using System.Threading.Tasks;

namespace JalriTia.Client.ViewModels;

public class SplashViewModel : BaseViewModel
{
    private readonly Auth.IAuthSessionService _authSession;

    public SplashViewModel(Auth.IAuthSessionService authSession)
    {
        _authSession = authSession;
        Title = "JalriTia";
    }

    public async Task<bool> DetermineStartupDestinationAsync()
    {
        try
        {
            return await _authSession.TryRestoreSessionAsync();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "SplashViewModel.DetermineStartupDestinationAsync failed");
            return false;
        }
    }
}

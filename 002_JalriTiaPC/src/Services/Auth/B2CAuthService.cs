/*
 * Signs users in to Azure AD B2C through MSAL and returns access tokens for the single configured
 * API scope. The MSAL public client is built lazily from AppSetting, so construction reads no
 * settings, and all three methods share one client and its account cache. Silent sign-in returns
 * null instead of throwing, so a caller can fall back to the interactive prompt. Sign-out removes
 * every cached account and only logs failures.
 */
using JalriTia.Client.Auth;
using JalriTia.PC.Services.Api;
using Microsoft.Identity.Client;
using Serilog;

namespace JalriTia.PC.Services.Auth;

public class B2CAuthService : IB2CAuthService
{
    private readonly AppSetting _appSetting;
    private readonly Lazy<IPublicClientApplication> _lazyClientApp;

    public B2CAuthService(AppSetting appSetting)
    {
        _appSetting = appSetting;
        // Lazy defers building until a method first needs the client. This Lazy constructor's
        // default mode builds it once even when callers arrive concurrently.
        _lazyClientApp = new Lazy<IPublicClientApplication>(BuildClientApplication);
    }

    public async Task<string> SignInInteractiveAsync()
    {
        try
        {
            // Prompt.SelectAccount makes the user pick an account even when one is already cached.
            var result = await _lazyClientApp.Value
                .AcquireTokenInteractive(new[] { _appSetting.B2CApiScope })
                .WithPrompt(Prompt.SelectAccount)
                .ExecuteAsync();

            return result.AccessToken;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "B2CAuthService.SignInInteractiveAsync failed");
            throw;
        }
    }

    public async Task<string?> TrySignInSilentAsync()
    {
        try
        {
            var app = _lazyClientApp.Value;
            // Only the first cached account is tried. With none cached, null signals that
            // interactive sign-in is needed.
            var account = (await app.GetAccountsAsync()).FirstOrDefault();
            if (account is null)
                return null;

            var result = await app.AcquireTokenSilent(new[] { _appSetting.B2CApiScope }, account)
                .ExecuteAsync();

            return result.AccessToken;
        }
        catch (MsalUiRequiredException)
        {
            return null;
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "B2CAuthService.TrySignInSilentAsync failed, falling back to interactive");
            return null;
        }
    }

    public async Task SignOutAsync()
    {
        try
        {
            var app = _lazyClientApp.Value;
            var accounts = await app.GetAccountsAsync();
            foreach (var account in accounts)
                await app.RemoveAsync(account);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "B2CAuthService.SignOutAsync failed");
        }
    }

    private IPublicClientApplication BuildClientApplication()
    {
        return PublicClientApplicationBuilder
            .Create(_appSetting.B2CNativeClientId)
            .WithB2CAuthority(_appSetting.B2CAuthority)
            .WithRedirectUri(GetRedirectUri())
            .Build();
    }

    private string GetRedirectUri()
    {
        // Windows always uses plain "http://localhost" as the redirect URI.
        if (OperatingSystem.IsWindows())
            return "http://localhost";

        // Other platforms can override via config if needed.
        if (!string.IsNullOrWhiteSpace(_appSetting.B2CRedirectUri))
            return _appSetting.B2CRedirectUri;

        return "http://localhost";
    }
}

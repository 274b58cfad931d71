/*
 * Restores, creates, renews and ends the signed-in session, keeping CurrentSession in step with
 * the token store and raising AuthStateChanged after each change. Sign-in takes an interactive B2C
 * token and this device's identifier, trades them at the API for an access/refresh pair, and
 * persists a session built from that pair's claims. Restore and GetValidAccessTokenAsync both fall
 * back on TryRefreshAccessTokenAsync once NeedsRefresh is set, which needs CurrentSession already
 * assigned because it reads the refresh token from it. Both sign-out paths first call the server
 * with the current access token, then clear the B2C sign-in, the stored tokens and CurrentSession.
 */
using JalriTia.Client.Helper;
using JalriTia.Client.Models;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.UserManagementDtos;
using Serilog;

namespace JalriTia.Client.Auth;

/// <summary>
/// Orchestrates the client-side lifecycle of a session on top of two lower level services:
/// <see cref="IB2CAuthService"/> (the Azure AD B2C interactive sign-in) and
/// <see cref="ITokenStore"/> (the session persistence). What lives here:
///
/// - The exchange of the resulting Azure AD access token for this app's own access/refresh
///         tokens (<c>LoginUsing3rdParty</c>).
/// - Renewing this app's access token when it expires, using the refresh token, without
///         another interactive login.
/// - Signing out on this device or everywhere, clearing the local session either way.
/// </summary>
public class AuthSessionService : IAuthSessionService
{
    private readonly IB2CAuthService _b2cAuth;
    private readonly IJalriTiaApiClient _api;
    private readonly ITokenStore _tokenStore;
    private readonly IDeviceIdentifierProvider _deviceIdentifierProvider;

    public AuthSessionService(IB2CAuthService b2cAuth, IJalriTiaApiClient api, ITokenStore tokenStore, IDeviceIdentifierProvider deviceIdentifierProvider)
    {
        _b2cAuth = b2cAuth;
        _api = api;
        _tokenStore = tokenStore;
        _deviceIdentifierProvider = deviceIdentifierProvider;
    }

    /// <summary>
    /// Null means signed out. It is set only inside this class: assigned by restore, sign-in and
    /// refresh, and nulled when a restore cannot refresh or on sign-out.
    /// </summary>
    public AuthSession? CurrentSession { get; private set; }
    /// <summary>
    /// Raised with no arguments, so listeners must read CurrentSession to learn the new state.
    /// </summary>
    public event Action? AuthStateChanged;

    /// <summary>
    /// Returns true when a stored session exists and either its access token is still usable or a
    /// refresh succeeds. Any exception, including one from loading the store, is logged and gives
    /// false.
    /// </summary>
    public async Task<bool> TryRestoreSessionAsync()
    {
        try
        {
            var stored = await _tokenStore.LoadAsync();
            if (stored is null)
                return false;

            // Assigned before refreshing because TryRefreshAccessTokenAsync reads the refresh
            // token from CurrentSession and returns false while it is null.
            CurrentSession = stored;
            if (stored.NeedsRefresh && !await TryRefreshAccessTokenAsync())
            {
                // The refresh token itself is dead — this device needs a fresh interactive
                // login now, not merely an access-token renewal.
                CurrentSession = null;
                return false;
            }

            RaiseAuthStateChanged();
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthSessionService.TryRestoreSessionAsync failed");
            return false;
        }
    }

    public async Task<bool> SignInAsync()
    {
        try
        {
            // The B2C token is only passed on as the credential for the exchange below; it is not
            // kept in the session.
            var b2cAccessToken = await _b2cAuth.SignInInteractiveAsync();

            var deviceIdentifier = await _deviceIdentifierProvider.GetOrCreateDeviceIdentifierAsync();
            var payload = new AdB2CLoginClientPayload { DeviceIdentifier = deviceIdentifier };

            var loginResponse = await _api.LoginUsing3rdPartyAsync(payload, b2cAccessToken);
            // Only response code "00" with a non-null body counts as success. Any other result
            // leaves CurrentSession and the store untouched.
            if (loginResponse.ResponseCode != "00" || loginResponse.Response is null)
            {
                Log.Warning("AuthSessionService.SignInAsync: LoginUsing3rdParty failed — {Message}", loginResponse.ResponseMessage);
                return false;
            }

            // CurrentSession is assigned before the save. If the save throws, the catch below
            // returns false with the session still set in memory.
            var session = BuildSessionFromTokenPair(loginResponse.Response);
            CurrentSession = session;
            await _tokenStore.SaveAsync(session);

            RaiseAuthStateChanged();
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthSessionService.SignInAsync failed");
            return false;
        }
    }

    public async Task<bool> TryRefreshAccessTokenAsync()
    {
        // With no session there is no refresh token to send.
        if (CurrentSession is null)
            return false;

        try
        {
            var refreshResponse = await _api.RefreshAsync(new RefreshViewModel { RefreshToken = CurrentSession.RefreshToken });
            if (refreshResponse.ResponseCode != "00" || refreshResponse.Response is null)
            {
                Log.Warning("AuthSessionService.TryRefreshAccessTokenAsync: refresh rejected — {Message}", refreshResponse.ResponseMessage);
                return false;
            }

            // The renewed session keeps the existing refresh token and user name. It rereads user
            // id, session id and roles from the new access token's claims.
            var claims = JwtClaimsReader.ReadClaims(refreshResponse.Response.AccessToken);
            var refreshed = new AuthSession
            {
                AccessToken = refreshResponse.Response.AccessToken,
                AccessTokenExpiresAtUtc = refreshResponse.Response.ExpiresAt,
                RefreshToken = CurrentSession.RefreshToken,
                UserId = ReadLongClaim(claims, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier"),
                SessionId = ReadLongClaim(claims, "session_id"),
                UserName = CurrentSession.UserName,
                Roles = ReadRoleClaims(claims),
            };

            CurrentSession = refreshed;
            await _tokenStore.SaveAsync(refreshed);

            RaiseAuthStateChanged();
            return true;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthSessionService.TryRefreshAccessTokenAsync failed");
            return false;
        }
    }

    /// <summary>
    /// Returns the current token unchanged while NeedsRefresh is false. Otherwise it refreshes
    /// first and returns the token of the session that the refresh installed. It returns null when
    /// there is no session or the refresh fails.
    /// </summary>
    public async Task<string?> GetValidAccessTokenAsync()
    {
        if (CurrentSession is null)
            return null;

        if (!CurrentSession.NeedsRefresh)
            return CurrentSession.AccessToken;

        return await TryRefreshAccessTokenAsync() ? CurrentSession.AccessToken : null;
    }

    public async Task SignOutCurrentDeviceAsync()
    {
        try
        {
            if (CurrentSession is not null)
                await _api.LogoutCurrentSessionAsync(CurrentSession.AccessToken);
        }
        catch (Exception ex)
        {
            // Best-effort: even if the server call fails, this device's own local session and
            // tokens get cleared regardless — a sign-out must never be blocked by connectivity.
            Log.Warning(ex, "AuthSessionService.SignOutCurrentDeviceAsync: server-side logout call failed, clearing locally anyway");
        }

        await ClearLocalSessionAsync();
    }

    /// <summary>
    /// Same shape as the device sign-out, but asks the server to end every session of the user; a
    /// failing server call is only logged.
    /// </summary>
    public async Task SignOutEverywhereAsync()
    {
        try
        {
            if (CurrentSession is not null)
                await _api.LogoutEverywhereAsync(CurrentSession.AccessToken);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "AuthSessionService.SignOutEverywhereAsync: server-side logout call failed, clearing locally anyway");
        }

        await ClearLocalSessionAsync();
    }

    /// <summary>
    /// Runs in this order: B2C sign-out, stored tokens, memory, then the event, so listeners
    /// already see CurrentSession as null.
    /// </summary>
    private async Task ClearLocalSessionAsync()
    {
        await _b2cAuth.SignOutAsync();
        await _tokenStore.ClearAsync();
        CurrentSession = null;
        RaiseAuthStateChanged();
    }

    /// <summary>
    /// Builds a session from a newly issued pair. Unlike the refresh path, the user name comes from
    /// the token's name claim and is null when that claim is absent.
    /// </summary>
    private static AuthSession BuildSessionFromTokenPair(TokenPairVm tokenPair)
    {
        var claims = JwtClaimsReader.ReadClaims(tokenPair.AccessToken);

        return new AuthSession
        {
            AccessToken = tokenPair.AccessToken,
            RefreshToken = tokenPair.RefreshToken,
            AccessTokenExpiresAtUtc = tokenPair.ExpiresAt,
            UserId = ReadLongClaim(claims, "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier"),
            SessionId = ReadLongClaim(claims, "session_id"),
            UserName = claims.FirstOrDefault(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")?.Value,
            Roles = ReadRoleClaims(claims),
        };
    }

    /// <summary>
    /// A missing or non-numeric claim gives 0 rather than an error; for example, a session_id of
    /// "abc" and no session_id at all both yield 0.
    /// </summary>
    private static long ReadLongClaim(IReadOnlyList<System.Security.Claims.Claim> claims, string type)
        => long.TryParse(claims.FirstOrDefault(c => c.Type == type)?.Value, out var value) ? value : 0;

    /// <summary>
    /// Collects every role claim in token order; a token with none gives an empty list, not null.
    /// </summary>
    private static IReadOnlyList<string> ReadRoleClaims(IReadOnlyList<System.Security.Claims.Claim> claims)
        => claims.Where(c => c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role")
            .Select(c => c.Value)
            .ToList();

    private void RaiseAuthStateChanged()
        => AuthStateChanged?.Invoke();
}

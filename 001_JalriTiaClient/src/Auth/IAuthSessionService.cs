/*
 * Contract exposing the current AuthSession and an AuthStateChanged event, plus async restore,
 * sign-in, refresh, access-token and sign-out operations.
 */
using JalriTia.Client.Models;

namespace JalriTia.Client.Auth;

public interface IAuthSessionService
{
    AuthSession CurrentSession { get; }

    event Action AuthStateChanged;

    Task<bool> TryRestoreSessionAsync();

    Task<bool> SignInAsync();

    Task<bool> TryRefreshAccessTokenAsync();

    Task<string> GetValidAccessTokenAsync();

    Task SignOutCurrentDeviceAsync();

    Task SignOutEverywhereAsync();
}

/*
 * Signs devices in through RunningStubs, each with its own in-memory token store, and checks
 * AuthSessionService against the stub server. It covers what sign-in saves, how a refresh keeps
 * the session, and which tokens stop working after signing out here or everywhere. CallWithAsync
 * tests whether an access token is still accepted by registering a device public key with it and
 * returning the response code. Some tests change the stub store under its Gate, or shorten the
 * access-token lifetime through StartAsync, to bring about a refresh.
 */
using System.Security.Cryptography;
using Xunit;
using JalriTia.Client.Auth;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Session;

/// <summary>Sign in, keep the session, sign out here and everywhere against the stand-ins.</summary>
public class SessionTests
{
    /// <summary>
    /// One RSA public key, exported as base64 SubjectPublicKeyInfo, is made once for the class and
    /// reused by every CallWithAsync.
    /// </summary>
    private static readonly string DeviceKey = Convert.ToBase64String(RSA.Create(2048).ExportSubjectPublicKeyInfo());

    /// <summary>The response code of an authenticated call made with this access token ("04" when it is refused).</summary>
    private static async Task<string> CallWithAsync(RunningStubs stubs, string accessToken)
        => (await stubs.Api.RegisterDevicePublicKeyAsync(DeviceKey, accessToken)).ResponseCode;

    [Fact]
    public async Task SignInGivesTheSeededReadersSessionAndStoresIt()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice("ngozi_reads");

        Assert.True(await device.Auth.SignInAsync());

        var session = device.Auth.CurrentSession!;
        // The seeded reader signs in with user id 1 and without the author role.
        Assert.Equal(("ngozi_reads", 1L, false), (session.UserName, session.UserId, session.IsAuthor));
        Assert.Same(session, device.Tokens.Saved);
        Assert.Equal("00", await CallWithAsync(stubs, session.AccessToken));
        // Registering the key binds it to a session. Single() throws unless exactly one session
        // has a key, and that session must be this one.
        Assert.Equal(session.SessionId, stubs.Server.Store.Sessions.Single(s => s.DevicePublicKeySpki != null).Id);
    }

    [Fact]
    public async Task SignInFailsWhenTheIdentityTokenIsNotTheAuthoritys()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var issuedToTheApp = stubs.NewDevice();
        await issuedToTheApp.Auth.SignInAsync();
        // The token handed over was issued to the signed-in app for the API, not by the authority.
        // Exchanging it must fail and leave no session.
        var device = stubs.NewDevice(new TokenOnlyB2C(issuedToTheApp.Auth.CurrentSession!.AccessToken));

        Assert.False(await device.Auth.SignInAsync());
        Assert.Null(device.Auth.CurrentSession);
    }

    [Fact]
    public async Task ATokenNearItsEndIsRefreshedInTheSameSessionKeepingTheRefreshToken()
    {
        // Access tokens last one minute here, so GetValidAccessTokenAsync refreshes instead of
        // returning the current token.
        await using var stubs = await RunningStubs.StartAsync(accessTokenMinutes: 1);
        var device = stubs.NewDevice();
        await device.Auth.SignInAsync();
        var before = device.Auth.CurrentSession!;

        var token = await device.Auth.GetValidAccessTokenAsync();

        var after = device.Auth.CurrentSession!;
        Assert.NotEqual(before.AccessToken, token);
        // Only the access token changes. The refresh token, session id and user name carry over,
        // and the updated session is the one saved.
        Assert.Equal((before.RefreshToken, before.SessionId, before.UserName), (after.RefreshToken, after.SessionId, after.UserName));
        Assert.Same(after, device.Tokens.Saved);
        Assert.Equal("00", await CallWithAsync(stubs, token));
    }

    [Fact]
    public async Task ARefreshCarriesTheRolesGrantedSinceSignIn()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var device = stubs.NewDevice();
        await device.Auth.SignInAsync();
        lock (stubs.Server.Store.Gate)
            stubs.Server.Store.FindUser(device.Auth.CurrentSession!.UserId)!.Roles.Add("Author");

        Assert.True(await device.Auth.TryRefreshAccessTokenAsync());

        Assert.True(device.Auth.CurrentSession!.IsAuthor);
        Assert.Equal(new[] { "Reader", "Author" }, device.Auth.CurrentSession.Roles);
    }

    [Fact]
    public async Task SigningOutEndsThisDevicesSessionOnly()
    {
        await using var stubs = await RunningStubs.StartAsync();
        var (here, elsewhere) = (stubs.NewDevice(), stubs.NewDevice());
        await here.Auth.SignInAsync();
        await elsewhere.Auth.SignInAsync();
        var ended = here.Auth.CurrentSession!;

        await here.Auth.SignOutCurrentDeviceAsync();

        Assert.Null(here.Auth.CurrentSession);
        Assert.Null(here.Tokens.Saved);
        Assert.Equal("04", await CallWithAsync(stubs, ended.AccessToken));
        // The ended session's refresh token can no longer be exchanged either.
        Assert.NotEqual("00", (await stubs.Api.RefreshAsync(new() { RefreshToken = ended.RefreshToken })).ResponseCode);
        Assert.Equal("00", await CallWithAsync(stubs, elsewhere.Auth.CurrentSession!.AccessToken));
    }

    [Fact]
    public async Task SigningOutEverywhereEndsTheOtherDevicesSessionsToo()
    {
        await using var stubs = await RunningStubs.StartAsync();
        // Two devices belong to one user and a third device to another. Signing out everywhere
        // must end only the first user's sessions.
        var (here, elsewhere, otherUser) = (stubs.NewDevice(), stubs.NewDevice(), stubs.NewDevice("chidi_reads"));
        await here.Auth.SignInAsync();
        await elsewhere.Auth.SignInAsync();
        await otherUser.Auth.SignInAsync();

        await here.Auth.SignOutEverywhereAsync();

        Assert.Equal("04", await CallWithAsync(stubs, elsewhere.Auth.CurrentSession!.AccessToken));
        Assert.False(await elsewhere.Auth.TryRefreshAccessTokenAsync());
        Assert.Equal("00", await CallWithAsync(stubs, otherUser.Auth.CurrentSession!.AccessToken));
    }

    [Fact]
    public async Task RestoringASessionEndedElsewhereFailsAndLeavesNoSession()
    {
        await using var stubs = await RunningStubs.StartAsync(accessTokenMinutes: 1);
        var (here, elsewhere) = (stubs.NewDevice(), stubs.NewDevice());
        await here.Auth.SignInAsync();
        await elsewhere.Auth.SignInAsync();
        await elsewhere.Auth.SignOutEverywhereAsync();
        // A new AuthSessionService over the first device's saved tokens, as after an app restart.
        var restarted = new AuthSessionService(new TokenOnlyB2C(""), stubs.Api, here.Tokens, null!);

        // The saved access token is short-lived, and its session was ended from the other device.
        // Restoring therefore fails and leaves CurrentSession null.
        Assert.False(await restarted.TryRestoreSessionAsync());
        Assert.Null(restarted.CurrentSession);
    }

    /// <summary>A B2C sign-in that hands over a given token instead of one from the authority.</summary>
    private sealed class TokenOnlyB2C(string token) : IB2CAuthService
    {
        public Task<string> SignInInteractiveAsync() => Task.FromResult(token);
        public Task<string> TrySignInSilentAsync() => Task.FromResult(token);
        public Task SignOutAsync() => Task.CompletedTask;
    }
}

/*
 * Starts the stub server on ports the system chooses and wraps it with the app's
 * JalriTiaApiClient, so tests call the API as the client does. NewDevice gives each device its own
 * MemoryTokenStore and random device id. By default it also gives an MsalSignIn, which runs a real
 * MSAL interactive sign-in against the authority stub. MsalSignIn's HttpClient serves both MSAL's
 * requests and the sign-in form, and it trusts only the server's certificate. DisposeAsync stops
 * the server.
 */
using System.Net;
using System.Text.RegularExpressions;
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.Client.Services;
using JalriTia.Stubs;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensibility;

namespace JalriTia.Tests.Stubs;

/// <summary>
/// The stand-ins started in-process on 127.0.0.1 (free ports), and the app's own client classes wired
/// to them as the desktop app wires them: an <see cref="IJalriTiaApiClient"/> on the API's base
/// address, and devices whose <see cref="AuthSessionService"/> signs in through MSAL against the
/// authority stand-in.
/// </summary>
public sealed partial class RunningStubs : IAsyncDisposable
{
    private RunningStubs(StubServer server)
    {
        Server = server;
        Api = new JalriTiaApiClient(new HttpClient { BaseAddress = new Uri(server.ApiBaseUrl) }, NullLogger<JalriTiaApiClient>.Instance);
    }

    public StubServer Server { get; }
    public IJalriTiaApiClient Api { get; }

    /// <summary>
    /// Port 0 lets the system pick free ports. accessTokenMinutes sets how long the server's access
    /// tokens last.
    /// </summary>
    public static async Task<RunningStubs> StartAsync(double accessTokenMinutes = 15)
        => new(await StubServer.StartAsync(new StubOptions { ApiPort = 0, AuthorityPort = 0, AccessTokenMinutes = accessTokenMinutes }));

    /// <summary>A device (its own token store and device id) whose sign-in goes through the authority as this user.</summary>
    public Device NewDevice(string userName = "ngozi_reads") => NewDevice(new MsalSignIn(this, userName));

    public Device NewDevice(IB2CAuthService b2c)
    {
        var tokens = new MemoryTokenStore();
        return new Device(new AuthSessionService(b2c, Api, tokens, new FixedDeviceIdentifier()), tokens);
    }

    public ValueTask DisposeAsync() => Server.DisposeAsync();

    public sealed record Device(AuthSessionService Auth, MemoryTokenStore Tokens);

    public sealed class MemoryTokenStore : ITokenStore
    {
        public AuthSession? Saved { get; private set; }
        public Task SaveAsync(AuthSession session) { Saved = session; return Task.CompletedTask; }
        public Task<AuthSession> LoadAsync() => Task.FromResult(Saved!);
        public Task ClearAsync() { Saved = null; return Task.CompletedTask; }
    }

    private sealed class FixedDeviceIdentifier : IDeviceIdentifierProvider
    {
        /// <summary>
        /// A random id per device instance that stays fixed for the device's lifetime.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");
        public Task<string> GetOrCreateDeviceIdentifierAsync() => Task.FromResult(_id);
    }

    /// <summary>
    /// The B2C sign-in as B2CAuthService runs it (MSAL, same authority, client, scope and prompt), with
    /// the browser step done by filling in the authority's sign-in form as <paramref name="userName"/>.
    /// </summary>
    private sealed partial class MsalSignIn(RunningStubs stubs, string userName) : IB2CAuthService, ICustomWebUi, IMsalHttpClientFactory
    {
        /// <summary>
        /// Redirects are not followed, so the authorization answer's Location header can be read. A
        /// certificate is accepted only when its thumbprint equals the running server's.
        /// </summary>
        private readonly HttpClient _http = new(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            ServerCertificateCustomValidationCallback = (_, certificate, _, _) => certificate?.Thumbprint == stubs.Server.Certificate.Thumbprint,
        });

        private IPublicClientApplication? _client;

        /// <summary>
        /// The application is built lazily on first use and then reused, so the accounts cached by
        /// sign-in are the ones SignOutAsync removes.
        /// </summary>
        private IPublicClientApplication App => _client ??= PublicClientApplicationBuilder
            .Create(B2CAuthority.NativeClientId)
            .WithB2CAuthority($"{stubs.Server.AuthorityInstance}/tfp/{B2CAuthority.Domain}/{B2CAuthority.Policy}")
            .WithRedirectUri("http://localhost")
            .WithHttpClientFactory(this)
            .Build();

        public async Task<string> SignInInteractiveAsync()
            => (await App.AcquireTokenInteractive(["https://jalritia.onmicrosoft.com/api/read"])
                .WithPrompt(Prompt.SelectAccount)
                .WithCustomWebUi(this)
                .ExecuteAsync()).AccessToken;

        /// <summary>
        /// Silent sign-in throws, so these devices can only sign in interactively.
        /// </summary>
        public Task<string> TrySignInSilentAsync() => throw new NotSupportedException();

        public async Task SignOutAsync()
        {
            foreach (var account in await App.GetAccountsAsync())
                await App.RemoveAsync(account);
        }

        public HttpClient GetHttpClient() => _http;

        /// <summary>
        /// MSAL calls this in place of a browser. The form's hidden fields are read, HTML-decoded
        /// and posted back with username set to the chosen user.
        /// </summary>
        public async Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
        {
            var form = await _http.GetStringAsync(authorizationUri, cancellationToken);
            var fields = HiddenField().Matches(form).ToDictionary(m => WebUtility.HtmlDecode(m.Groups[1].Value), m => WebUtility.HtmlDecode(m.Groups[2].Value));
            fields["username"] = userName;
            var answer = await _http.PostAsync(authorizationUri, new FormUrlEncodedContent(fields), cancellationToken);
            // When the authority answers with a redirect, its Location is handed straight to MSAL.
            if (answer.Headers.Location is { } redirect)
                return redirect;
            // Otherwise the answer is a form for the app. Its hidden code and state are escaped
            // into a query on redirectUri so MSAL can complete the exchange.
            var posted = HiddenField().Matches(await answer.Content.ReadAsStringAsync(cancellationToken))
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            return new Uri($"{redirectUri}?code={Uri.EscapeDataString(posted["code"])}&state={Uri.EscapeDataString(posted["state"])}");
        }

        /// <summary>
        /// Matches hidden inputs written with exactly this attribute order and quoting. Group 1 is
        /// the name and group 2 the value.
        /// </summary>
        [GeneratedRegex("<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\">")]
        private static partial Regex HiddenField();
    }
}

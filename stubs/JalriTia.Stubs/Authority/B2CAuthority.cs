/*
 * Stands in for the Azure AD B2C tenant the app signs in with (authority
 * {Instance}/tfp/jalritia.onmicrosoft.com/B2C_1_susi, app registration NativeClientId, API scope
 * https://jalritia.onmicrosoft.com/api/read): its directory of identities, the authorization codes
 * it hands to the redirect URI, the PKCE check, and the RS256 access, id and refresh tokens with
 * client_info that MSAL expects. The backend stand-in's LoginUsing3rdParty checks the access token
 * with ValidateAccessToken. The routes are in AuthorityEndpoints.cs.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace JalriTia.Stubs;

/// <summary>An identity in the B2C directory; Subject is its object id (oid).</summary>
public record AuthorityAccount(string Subject, string UserName, string DisplayName, string Email);

public class B2CAuthority
{
    public const string Domain = "jalritia.onmicrosoft.com";
    public const string Policy = "B2C_1_susi";
    public const string TenantId = "5b0f5c1e-7a43-4f3e-9a77-2c1d4e0a9b61";
    /// <summary>The desktop app's registration; the only client this tenant knows.</summary>
    public const string NativeClientId = "6f1b6c2e-3d4a-4b5c-9d8e-1a2b3c4d5e6f";
    /// <summary>The API's registration: the audience of access tokens for its scopes.</summary>
    public const string ApiAppId = "0c7e9a52-8d14-4b2f-a6e3-5f9b1d2c7e40";
    public const string ApiScopePrefix = "https://jalritia.onmicrosoft.com/api/";

    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
    private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(5);

    private readonly RsaSecurityKey _key = new(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
    private readonly JsonWebTokenHandler _handler = new();
    private readonly ConcurrentDictionary<string, AuthorityAccount> _accounts = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, PendingCode> _codes = new();

    private record PendingCode(AuthorityAccount Account, string ClientId, string RedirectUri, string CodeChallenge,
        string ApiScopes, string? Nonce, DateTime ExpiresAt);

    /// <summary>The directory starts with the seeded users that have an identity.</summary>
    public B2CAuthority(StubStore store)
    {
        lock (store.Gate)
            foreach (var user in store.Users.Where(u => u.IdentitySubject != null))
                _accounts[user.UserName] = new AuthorityAccount(user.IdentitySubject!, user.UserName, user.DisplayName, user.Email);
    }

    /// <summary>Signs in by user name or e-mail; an unknown name signs up as a new identity.</summary>
    public AuthorityAccount SignIn(string name)
    {
        var known = _accounts.Values.FirstOrDefault(a => string.Equals(a.Email, name, StringComparison.OrdinalIgnoreCase));
        return known ?? _accounts.GetOrAdd(name, _ => new AuthorityAccount(
            new Guid(SHA256.HashData(Encoding.UTF8.GetBytes(name.ToLowerInvariant()))[..16]).ToString(),
            name, name, $"{name}@example.test"));
    }

    /// <summary>Why an authorize request cannot be served, or null when it can.</summary>
    public static string? CheckAuthorizeRequest(IReadOnlyDictionary<string, string> query)
    {
        string Get(string key) => query.GetValueOrDefault(key) ?? string.Empty;
        if (Get("client_id") != NativeClientId) return "unknown client_id";
        if (Get("response_type") != "code") return "response_type must be code";
        if (!Uri.TryCreate(Get("redirect_uri"), UriKind.Absolute, out var redirect) || redirect.Scheme != "http" || !redirect.IsLoopback)
            return "redirect_uri is not registered for this client";
        if (Get("code_challenge").Length == 0 || Get("code_challenge_method") != "S256")
            return "a public client must send a S256 code_challenge";
        if (ApiScopes(Get("scope")).Length == 0) return "the scope asks for no API permission";
        return null;
    }

    /// <summary>A single-use code for the signed-in account, bound to the request's client, redirect and PKCE challenge.</summary>
    public string IssueCode(IReadOnlyDictionary<string, string> request, AuthorityAccount account)
    {
        var code = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        _codes[code] = new PendingCode(account, request["client_id"], request["redirect_uri"], request["code_challenge"],
            ApiScopes(request["scope"]), request.GetValueOrDefault("nonce"), DateTime.UtcNow + CodeLifetime);
        return code;
    }

    /// <summary>
    /// The token response for an authorization code, as B2C sends it, or an OAuth error code with its
    /// description when the code is unknown, used, expired, or does not match the client, redirect or verifier.
    /// </summary>
    public (Dictionary<string, object>? Tokens, string? Error, string? Description) RedeemCode(
        IReadOnlyDictionary<string, string> form, string issuer)
    {
        if (form.GetValueOrDefault("grant_type") != "authorization_code")
            return (null, "unsupported_grant_type", "only authorization_code is supported");
        if (!_codes.TryRemove(form.GetValueOrDefault("code") ?? string.Empty, out var pending) || pending.ExpiresAt <= DateTime.UtcNow)
            return (null, "invalid_grant", "the code is unknown, used or expired");
        if (form.GetValueOrDefault("client_id") != pending.ClientId || form.GetValueOrDefault("redirect_uri") != pending.RedirectUri)
            return (null, "invalid_grant", "the code was issued to another client or redirect_uri");
        var verifier = form.GetValueOrDefault("code_verifier") ?? string.Empty;
        if (Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) != pending.CodeChallenge)
            return (null, "invalid_grant", "the code_verifier does not match the code_challenge");

        var account = pending.Account;
        var now = DateTime.UtcNow;
        var identity = new Dictionary<string, object>
        {
            ["oid"] = account.Subject,
            ["sub"] = account.Subject,
            ["name"] = account.DisplayName,
            ["emails"] = new[] { account.Email },
            ["tfp"] = Policy,
            ["ver"] = "1.0",
        };
        var idClaims = new Dictionary<string, object>(identity) { ["auth_time"] = EpochTime.GetIntDate(now) };
        if (pending.Nonce != null) idClaims["nonce"] = pending.Nonce;
        var accessClaims = new Dictionary<string, object>(identity)
        {
            ["azp"] = pending.ClientId,
            ["scp"] = string.Join(' ', pending.ApiScopes.Split(' ').Select(s => s[ApiScopePrefix.Length..])),
        };
        var clientInfo = JsonSerializer.Serialize(new { uid = $"{account.Subject}-{Policy.ToLowerInvariant()}", utid = TenantId });

        return (new Dictionary<string, object>
        {
            ["access_token"] = CreateToken(issuer, ApiAppId, accessClaims, now),
            ["id_token"] = CreateToken(issuer, pending.ClientId, idClaims, now),
            ["token_type"] = "Bearer",
            ["scope"] = pending.ApiScopes,
            ["expires_in"] = (int)TokenLifetime.TotalSeconds,
            ["ext_expires_in"] = (int)TokenLifetime.TotalSeconds,
            ["id_token_expires_in"] = (int)TokenLifetime.TotalSeconds,
            ["refresh_token"] = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32)),
            ["refresh_token_expires_in"] = (int)TimeSpan.FromDays(14).TotalSeconds,
            ["client_info"] = Base64UrlEncoder.Encode(clientInfo),
        }, null, null);
    }

    /// <summary>The identity behind an access token this authority signed for the API's read scope, or null.</summary>
    public AuthorityAccount? ValidateAccessToken(string accessToken)
    {
        var result = _handler.ValidateTokenAsync(accessToken, new TokenValidationParameters
        {
            IssuerSigningKey = _key,
            ValidAudience = ApiAppId,
            IssuerValidator = (issuer, _, _) => issuer.EndsWith($"/{TenantId}/v2.0/")
                ? issuer
                : throw new SecurityTokenInvalidIssuerException($"{issuer} is not this tenant"),
            ClockSkew = TimeSpan.Zero,
        }).GetAwaiter().GetResult();
        if (!result.IsValid || result.SecurityToken is not JsonWebToken token
            || !token.TryGetPayloadValue<string>("scp", out var scopes) || !scopes.Split(' ').Contains("read"))
            return null;

        var email = token.TryGetPayloadValue<string[]>("emails", out var emails) ? emails.FirstOrDefault() : null;
        return new AuthorityAccount(token.GetPayloadValue<string>("oid"), token.GetPayloadValue<string>("name"),
            token.GetPayloadValue<string>("name"), email ?? string.Empty);
    }

    private string CreateToken(string issuer, string audience, Dictionary<string, object> claims, DateTime now)
        => _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = issuer,
            Audience = audience,
            IssuedAt = now,
            NotBefore = now,
            Expires = now + TokenLifetime,
            Claims = claims,
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.RsaSha256),
        });

    /// <summary>The requested scopes that belong to the API, space separated.</summary>
    private static string ApiScopes(string scope)
        => string.Join(' ', scope.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(s => s.StartsWith(ApiScopePrefix)));
}

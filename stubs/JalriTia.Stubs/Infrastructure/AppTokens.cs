/*
 * Part of the backend API stand-in: the app's own tokens. A sign-in opens a
 * session and gives an HS256 access token plus an opaque refresh token. The access token's claim
 * keys are the literal long names the client reads (nameidentifier, name, role) and session_id;
 * its exp equals the expiresAt sent beside it. Refresh keeps the refresh token and issues a new
 * access token with the same session_id and the user's current roles. A revoked session, or a
 * deleted user, makes every token of it fail.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using JalriTia.Domain.Dtos.UserManagementDtos;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace JalriTia.Stubs;

public class AppTokens(StubStore store, StubOptions options)
{
    private const string Issuer = "jalritia-api-stand-in";
    private const string Audience = "jalritia-app";
    private static readonly TimeSpan RefreshLifetime = TimeSpan.FromDays(30);

    private readonly SymmetricSecurityKey _key = new(RandomNumberGenerator.GetBytes(32));
    private readonly JsonWebTokenHandler _handler = new();

    /// <summary>Opens a session for the user on this device and hands out its token pair.</summary>
    public TokenPairVm SignIn(StubUser user, string? deviceIdentifier)
    {
        var now = DateTime.UtcNow;
        var refreshToken = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        StubSession session;
        lock (store.Gate)
        {
            session = new StubSession { Id = store.NewId(), UserId = user.Id, DeviceIdentifier = deviceIdentifier, CreatedAt = now };
            store.Sessions.Add(session);
            store.RefreshTokens.Add(new StubRefreshToken
            {
                TokenHash = Hash(refreshToken), SessionId = session.Id, UserId = user.Id, ExpiresAt = now + RefreshLifetime,
            });
        }

        var (accessToken, expiresAt) = IssueAccessToken(user, session);
        return new TokenPairVm { AccessToken = accessToken, RefreshToken = refreshToken, ExpiresAt = expiresAt };
    }

    /// <summary>A new access token for a live refresh token, or null when it is unknown, expired or revoked.</summary>
    public RefreshedAccessTokenVm? Refresh(string refreshToken)
    {
        StubUser? user;
        StubSession? session;
        lock (store.Gate)
        {
            var hash = Hash(refreshToken);
            var stored = store.RefreshTokens.FirstOrDefault(t => t.TokenHash == hash);
            if (stored is null || stored.RevokedAt != null || stored.ExpiresAt <= DateTime.UtcNow)
                return null;
            session = store.Sessions.FirstOrDefault(s => s.Id == stored.SessionId && s.RevokedAt == null);
            user = store.FindUser(stored.UserId);
        }
        if (session is null || user is null)
            return null;

        var (accessToken, expiresAt) = IssueAccessToken(user, session);
        return new RefreshedAccessTokenVm { AccessToken = accessToken, ExpiresAt = expiresAt };
    }

    /// <summary>The caller of a valid, unexpired access token whose session is live, else null.</summary>
    public Caller? Validate(string accessToken)
    {
        var result = _handler.ValidateTokenAsync(accessToken, new TokenValidationParameters
        {
            ValidIssuer = Issuer,
            ValidAudience = Audience,
            IssuerSigningKey = _key,
            ClockSkew = TimeSpan.Zero,
        }).GetAwaiter().GetResult();
        if (!result.IsValid || result.SecurityToken is not JsonWebToken token
            || !token.TryGetPayloadValue<string>(ClaimTypes.NameIdentifier, out var userId)
            || !token.TryGetPayloadValue<string>("session_id", out var sessionId))
            return null;

        lock (store.Gate)
        {
            var session = store.Sessions.FirstOrDefault(s => s.Id.ToString() == sessionId && s.RevokedAt == null);
            var user = store.FindUser(long.Parse(userId));
            return session is null || user is null || session.UserId != user.Id ? null : new Caller(user, session);
        }
    }

    /// <summary>Ends the sessions and their refresh tokens; gives how many were still live.</summary>
    public int Revoke(IEnumerable<StubSession> sessions)
    {
        var now = DateTime.UtcNow;
        lock (store.Gate)
        {
            var live = sessions.Where(s => s.RevokedAt == null).ToList();
            foreach (var session in live)
            {
                session.RevokedAt = now;
                foreach (var token in store.RefreshTokens.Where(t => t.SessionId == session.Id && t.RevokedAt == null))
                    token.RevokedAt = now;
            }
            return live.Count;
        }
    }

    private (string Token, DateTime ExpiresAt) IssueAccessToken(StubUser user, StubSession session)
    {
        var now = DateTime.UtcNow;
        // Whole seconds, so the expiresAt the client plans with is the token's exp.
        var expiresAt = new DateTime(now.AddMinutes(options.AccessTokenMinutes).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
        object roles;
        lock (store.Gate)
            roles = user.Roles.Count == 1 ? user.Roles[0] : user.Roles.ToArray();

        var token = _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            IssuedAt = now,
            NotBefore = now,
            Expires = expiresAt,
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.HmacSha256),
            Claims = new Dictionary<string, object>
            {
                [ClaimTypes.NameIdentifier] = user.Id.ToString(),
                [ClaimTypes.Name] = user.UserName,
                [ClaimTypes.Role] = roles,
                ["session_id"] = session.Id.ToString(),
                [JwtRegisteredClaimNames.Jti] = Guid.NewGuid().ToString("N"),
            },
        });
        return (token, expiresAt);
    }

    private static string Hash(string token) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token)));
}

/*
 * Stands in for the backend's session endpoints under api/UserManagement:
 * - POST LoginUsing3rdParty: the bearer is a B2C access token; finds the user of that identity, or
 *   creates a Reader for a new one, opens a session for the body's deviceIdentifier, returns the token pair;
 * - POST Refresh {refreshToken}: a new access token for the same session, with the user's current roles;
 * - GET Logout: ends the caller's session ("1"); GET LogoutEverywhere: ends all the user's sessions (count);
 * - POST RegisterDevicePublicKey {publicKeyBase64}: keeps the device's RSA public key on the caller's session.
 */
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Stubs;

public class SessionEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var users = routes.MapGroup("api/UserManagement");

        users.MapPost("LoginUsing3rdParty", (AdB2CLoginClientPayload? body, HttpRequest request, B2CAuthority authority, StubStore store, AppTokens tokens) =>
        {
            var header = request.Headers.Authorization.ToString();
            var account = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authority.ValidateAccessToken(header[7..].Trim()) : null;
            if (account is null)
                return Reply.Unauthorized();
            return Reply.Ok(tokens.SignIn(FindOrCreateUser(store, account), body?.DeviceIdentifier));
        });

        users.MapPost("Refresh", (RefreshViewModel body, AppTokens tokens) =>
            tokens.Refresh(body.RefreshToken) is { } refreshed
                ? Reply.Ok(refreshed)
                : Reply.Fail("Your session has ended — please sign in again", StatusCodes.Status401Unauthorized));

        users.MapGet("Logout", (Caller caller, AppTokens tokens) =>
            Reply.Ok(tokens.Revoke([caller.Session]).ToString(), "Signed out"));

        users.MapGet("LogoutEverywhere", (Caller caller, AppTokens tokens, StubStore store) =>
        {
            List<StubSession> sessions;
            lock (store.Gate)
                sessions = store.Sessions.Where(s => s.UserId == caller.UserId).ToList();
            return Reply.Ok(tokens.Revoke(sessions).ToString(), "Signed out on every device");
        });

        users.MapPost("RegisterDevicePublicKey", (RegisterDevicePublicKeyViewModel body, Caller caller, StubStore store) =>
        {
            byte[] spki;
            try
            {
                spki = Convert.FromBase64String(body.PublicKeyBase64);
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(spki, out _);
                if (rsa.KeySize < 2048)
                    return Reply.Fail("The device key must be RSA of at least 2048 bits");
            }
            catch (Exception ex) when (ex is FormatException or CryptographicException)
            {
                return Reply.Fail("The device key is not a base64 RSA SubjectPublicKeyInfo");
            }

            lock (store.Gate)
                caller.Session.DevicePublicKeySpki = spki;
            return Reply.Ok(new StringPayload { data = caller.Session.Id.ToString() }, "Device key registered");
        });
    }

    /// <summary>The live user signed in with this identity; a first sign-in creates a Reader.</summary>
    private static StubUser FindOrCreateUser(StubStore store, AuthorityAccount account)
    {
        lock (store.Gate)
        {
            var user = store.Users.FirstOrDefault(u => u.IdentitySubject == account.Subject && !u.IsDeleted);
            if (user != null)
                return user;

            var baseName = Regex.Replace(account.UserName.ToLowerInvariant(), "[^a-z0-9_.-]+", "_").Trim('_');
            var userName = baseName.Length > 0 ? baseName : "reader";
            for (var n = 2; store.Users.Any(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase)); n++)
                userName = $"{baseName}{n}";

            user = new StubUser
            {
                Id = store.NewId(),
                UserName = userName,
                DisplayName = account.DisplayName,
                Email = account.Email,
                IdentitySubject = account.Subject,
                JoinedAt = DateTime.UtcNow,
            };
            store.Users.Add(user);
            return user;
        }
    }
}

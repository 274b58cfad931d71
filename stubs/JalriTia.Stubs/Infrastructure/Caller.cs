/*
 * Part of the backend API stand-in: who is calling, read from the app's own access token (the
 * "Authorization: Bearer" header the app sends). A handler parameter `Caller caller` demands a live
 * token and answers 401 without one; `Caller? caller` is for endpoints where the bearer is optional
 * and gives null for an anonymous call. An endpoint that takes the token elsewhere (the audio URL's
 * ?access_token=) calls Caller.FromToken itself.
 */
using System.Reflection;

namespace JalriTia.Stubs;

/// <summary>The signed-in user and the session (the token's session_id) the request came from.</summary>
public sealed record Caller(StubUser User, StubSession Session)
{
    public long UserId => User.Id;

    public static ValueTask<Caller?> BindAsync(HttpContext context, ParameterInfo parameter)
    {
        var header = context.Request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
        var caller = FromToken(context, token);
        if (caller is null && new NullabilityInfoContext().Create(parameter).WriteState != NullabilityState.Nullable)
            throw new NotSignedInException();
        return ValueTask.FromResult(caller);
    }

    /// <summary>The caller a token belongs to, or null when it is missing, expired, forged or revoked.</summary>
    public static Caller? FromToken(HttpContext context, string? accessToken)
        => string.IsNullOrEmpty(accessToken) ? null : context.RequestServices.GetRequiredService<AppTokens>().Validate(accessToken);
}

/// <summary>Turned into a 401 envelope by StubServer.</summary>
public class NotSignedInException : Exception;

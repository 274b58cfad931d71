/*
 * Turns a sign-in token into its list of claims by decoding it with JwtSecurityTokenHandler; a
 * string that is not a well-formed JWT makes ReadJwtToken throw instead of returning an empty
 * list.
 */
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;

namespace JalriTia.Client.Helper;

/// <summary>
/// Reads JWT claims without validating the signature.
/// </summary>
public static class JwtClaimsReader
{
    /// <summary>
    /// Decodes the JWT payload and returns all embedded claims.
    /// </summary>
    /// <param name="accessToken">JWT string.</param>
    public static IReadOnlyList<Claim> ReadClaims(string accessToken)
    {
        var handler = new JwtSecurityTokenHandler();
        var token = handler.ReadJwtToken(accessToken);
        return token.Claims.ToList();
    }
}

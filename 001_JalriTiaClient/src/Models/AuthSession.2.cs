/*
 * Holds one signed-in session's tokens, identity and roles, and derives the Author-role check and
 * an early-refresh flag from them.
 */
namespace JalriTia.Client.Models;

public class AuthSession
{
    public string AccessToken { get; set; } = string.Empty;
    public string RefreshToken { get; set; } = string.Empty;
    public DateTime AccessTokenExpiresAtUtc { get; set; }
    public long UserId { get; set; }
    public long SessionId { get; set; }
    public string? UserName { get; set; }
    public IReadOnlyList<string> Roles { get; set; } = Array.Empty<string>();
    public bool IsAuthor => Roles.Contains("Author", StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// True from two minutes before expiry: a token expiring at 10:00 UTC reports true from 09:58
    /// onward.
    /// </summary>
    public bool NeedsRefresh => DateTime.UtcNow >= AccessTokenExpiresAtUtc.AddMinutes(-2);
}

/*
 * Holds the signed-in user's tokens and identity, along with two derived checks: author role and
 * token refresh.
 */
namespace JalriTia.Client.Models;

public class AuthSession
{
    public string AccessToken { get; set; } = string.Empty;
    public string RefreshToken { get; set; } = string.Empty;
    public DateTime AccessTokenExpiresAtUtc { get; set; }

    public long UserId { get; set; }
    public long SessionId { get; set; }

    /// <summary>
    /// Display name; may be null.
    /// </summary>
    public string? UserName { get; set; }

    public IReadOnlyList<string> Roles { get; set; } = Array.Empty<string>();

    /// <summary>
    /// Case-insensitive, so a role of "author" also counts. The default empty Roles gives false.
    /// </summary>
    public bool IsAuthor => this.Roles.Contains("Author", StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Becomes true two minutes before expiry: with expiry at 10:00 UTC it is true from 09:58.
    /// </summary>
    public bool NeedsRefresh => DateTime.UtcNow >= this.AccessTokenExpiresAtUtc.AddMinutes(-2);
}

namespace JalriTia.Domain.Models.Entities;

/// <summary>
/// A refresh token bound to a <see cref="Session"/>.
/// The token value is stored as a hash only.
/// </summary>
public class RefreshToken
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long SessionId { get; set; }
    public string TokenHash { get; set; } = string.Empty; // hashed, never stored plain
    public DateTime ExpiresAt { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? RevokedAt { get; set; }

    // Navigation
    public User User { get; set; } = null!;
    public Session Session { get; set; } = null!;
}

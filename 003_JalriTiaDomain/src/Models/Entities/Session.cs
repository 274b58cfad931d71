namespace JalriTia.Domain.Models.Entities;

/// <summary>
/// A device-bound sign-in session. Holds the device's bound public key.
/// </summary>
public class Session
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string? DeviceInfo { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? RevokedAt { get; set; }
    public string? DevicePublicKeyDer { get; set; }

    // Navigation
    public User User { get; set; } = null!;
    public ICollection<RefreshToken> RefreshTokens { get; set; } = new List<RefreshToken>();
}

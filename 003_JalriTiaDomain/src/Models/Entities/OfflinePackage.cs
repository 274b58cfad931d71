/*
 * Records a user's offline package for one chapter at a tier, with issue and expiry times and
 * optional revoke and last-renewal times.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class OfflinePackage
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long ChapterId { get; set; }
    public OfflinePackageTier Tier { get; set; }
    public DateTime IssuedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public DateTime? RevokedAt { get; set; }
    public DateTime? LastRenewedAt { get; set; }

    // Navigation
    public User User { get; set; } = null!;
    public Chapter Chapter { get; set; } = null!;
}

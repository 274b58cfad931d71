/*
 * One user's subscription at a tier, set up through a mechanism and billing source, giving access
 * until AccessUntil. It can cover a business, be a gift, auto-renew and carry a store reference.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class Subscription
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long? BusinessId { get; set; }
    /// <summary>
    /// BusinessId and BusinessType are both nullable; together they name the business covered, if
    /// there is one.
    /// </summary>
    public BusinessType? BusinessType { get; set; }
    public SubscriptionTier Tier { get; set; }
    public SubscriptionMechanism Mechanism { get; set; }
    public string BillingSource { get; set; } = string.Empty;
    public DateTime AccessUntil { get; set; }
    public string? StoreSubscriptionRef { get; set; }
    public bool AutoRenew { get; set; }
    public bool IsGift { get; set; }
    public long? GiftedByUserId { get; set; }
    public SubscriptionStatus Status { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? CancelledAt { get; set; }

    // Navigation
    public User User { get; set; } = null!;
}

/*
 * Part of the backend API stand-in: reader and AI subscriptions,
 * their prices, and the purchases the app-store stand-in knows of. Access to a tier runs until the
 * latest AccessUntil of its grants; a new grant extends from max(now, that end).
 * The app-store stand-in answers unpaid: a StubStoreReceipt is only Paid when test code sets it.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubSubscriptionGrant> SubscriptionGrants { get; set; } = [];
    public List<StubStoreReceipt> StoreReceipts { get; set; } = [];
    public StubSubscriptionPricing SubscriptionPricing { get; set; } = new();

    /// <summary>The end of the user's access to a tier, or null when they never had it.</summary>
    public DateTime? AccessUntil(long userId, string tier)
        => SubscriptionGrants.Where(g => g.UserId == userId && g.Tier == tier).Max(g => (DateTime?)g.AccessUntil);

    public bool IsActive(long userId, string tier) => AccessUntil(userId, tier) > DateTime.UtcNow;

    /// <summary>Adds days of access to a tier from max(now, its current end); gives the new end.</summary>
    public DateTime ExtendAccess(long userId, string tier, int days, string mechanism)
    {
        var now = DateTime.UtcNow;
        var from = AccessUntil(userId, tier) is { } until && until > now ? until : now;
        var grant = new StubSubscriptionGrant { UserId = userId, Tier = tier, Mechanism = mechanism, StartsAt = from, AccessUntil = from.AddDays(days) };
        SubscriptionGrants.Add(grant);
        return grant.AccessUntil;
    }

    /// <summary>
    /// Marks the caller's receipt for this product (and base plan) used, as the store confirms it;
    /// gives why it cannot be used, or null when it was.
    /// </summary>
    public string? RedeemStoreReceipt(long userId, string productId, string? basePlanId, string purchaseToken)
    {
        var receipt = StoreReceipts.FirstOrDefault(r => r.PurchaseToken == purchaseToken);
        if (receipt is null || receipt.UserId != userId || receipt.ProductId != productId || receipt.BasePlanId != basePlanId)
            return "The store does not know this purchase";
        if (!receipt.Paid)
            return "The store reports this purchase as not paid";
        if (receipt.RedeemedAt != null)
            return "This purchase has already been used";
        receipt.RedeemedAt = DateTime.UtcNow;
        return null;
    }
}

/// <summary>One period of access to a tier (Reader, BaseAi, HigherAi, CreatorPro).</summary>
public class StubSubscriptionGrant
{
    public long UserId { get; set; }
    public string Tier { get; set; } = string.Empty;
    /// <summary>Coins, Checkout or Store.</summary>
    public string Mechanism { get; set; } = string.Empty;
    public DateTime StartsAt { get; set; }
    public DateTime AccessUntil { get; set; }
}

/// <summary>Coin prices of the tiers and the days each buys.</summary>
public class StubSubscriptionPricing
{
    public int ReaderMonthlyCoins { get; set; } = 1500;
    public int ReaderYearlyCoins { get; set; } = 15000;
    public int ReaderMonthlyDays { get; set; } = 30;
    public int ReaderYearlyDays { get; set; } = 365;
    public int BaseAiCoins { get; set; } = 1000;
    public int HigherAiCoins { get; set; } = 3000;
    public int AiPeriodDays { get; set; } = 30;
}

/// <summary>A purchase as the app store stand-in holds it: its token is the receipt the app hands over.</summary>
public class StubStoreReceipt
{
    public string PurchaseToken { get; set; } = string.Empty;
    public string ProductId { get; set; } = string.Empty;
    /// <summary>The base plan bought, for a Google Play subscription ("monthly" or "yearly").</summary>
    public string? BasePlanId { get; set; }
    public long UserId { get; set; }
    public bool Paid { get; set; }
    public DateTime? RedeemedAt { get; set; }
}

using JalriTia.Domain.Constants.Statics;

namespace JalriTia.Client.Purchases;

/// <summary>
/// Product-ID constants for in-app purchases. Coin packs come from
/// <see cref="StoreProductCatalog"/> (the shared verification catalog)
/// so client and server never drift apart.
/// </summary>
public static class IapProductCatalog
{
    // ── Coin packs ───────────────────────────────────────────────────────
    // Consumable product IDs mapped to the coins each pack grants, read from
    // the shared verification catalog the API also reads.
    public static IReadOnlyDictionary<string, int> CoinsByProductId =>
        StoreProductCatalog.CoinPackProductIds;

    public static IReadOnlyList<string> AllProductIds =>
        CoinsByProductId.Keys.ToList();

    // ── Reader Pro (subscription) ────────────────────────────────────────
    // One subscription product with a monthly and a yearly base plan.

    /// <summary>The recurring subscription product ID (Android).</summary>
    public const string ReaderProSubscriptionProductId = "arsubsciption";

    /// <summary>Default monthly base-plan ID.</summary>
    public const string ReaderProMonthlyBasePlanId = "monthly";

    /// <summary>Default annual base-plan ID.</summary>
    public const string ReaderProYearlyBasePlanId = "yearly";

    // ── Reader Pro (Windows) ─────────────────────────────────────────────
    // Two separate subscription products, one monthly and one yearly.
    public const string ReaderProMonthlyProductIdWindows = "arsubscription.monthly";
    public const string ReaderProYearlyProductIdWindows = "arsubscription.yearly";
}

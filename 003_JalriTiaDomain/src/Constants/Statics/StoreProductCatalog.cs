namespace JalriTia.Domain.Constants.Statics;

/// <summary>
/// Single source of truth for the store-side product IDs mapped back to
/// internal coin amounts and subscription plans.
/// </summary>
public static class StoreProductCatalog
{
    // Google Play / Microsoft Store — consumable coin packs, keyed by the exact
    // store product IDs, mapped to the coins credited.
    public static readonly IReadOnlyDictionary<string, int> CoinPackProductIds = new Dictionary<string, int>
    {
        ["jalritia.coins.100"]   = 70,
        ["jalritia.coins.500"]   = 350,
        ["jalritia.coins.1000"]  = 700,
        ["jalritia.coins.2000"]  = 1400,
        ["jalritia.coins.5000"]  = 3500,
        ["jalritia.coins.10000"] = 7000
    };

    // Google Play — one subscription product with monthly and yearly base plans.
    public const string ReaderProSubscriptionProductId = "arsubsciption";
    public const string ReaderProMonthlyBasePlanId = "monthly";
    public const string ReaderProYearlyBasePlanId = "yearly";

    // Microsoft Store - two separate product IDs, one per plan.
    public const string ReaderProMonthlyProductIdWindows = "arsubscription.monthly";
    public const string ReaderProYearlyProductIdWindows = "arsubscription.yearly";

    public const string VelbeliaWebhookProductCode = "AR";
}

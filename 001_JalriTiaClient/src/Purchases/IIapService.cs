namespace JalriTia.Client.Purchases;

/// <summary>
/// Thin contract over the platform's in-app-billing store. The page drives the flow - query
/// products → launch purchase → hand the purchase token to
/// <see cref="IWalletService.VerifyStoreCoinPurchaseAsync"/> → then
/// <see cref="IWalletService.GetBalanceAsync"/> to refresh.
/// </summary>
public interface IIapService
{
    /// <summary>True on platforms with a billing implementation in this build.</summary>
    bool IsAvailable { get; }

    /// <summary>Set when the store itself isn't usable, to be shown to the user.</summary>
    string? UnavailableReason { get; }

    Task<bool> ConnectAsync();

    Task<IReadOnlyList<IapProductInfo>> GetCoinPackProductsAsync(IReadOnlyList<string> productIds);

    Task<IapPurchaseOutcome> PurchaseAsync(string productId);

    /// <summary>
    /// The subscription offers for <paramref name="productId"/>.
    /// </summary>
    Task<IReadOnlyList<IapSubscriptionOfferInfo>> GetSubscriptionOffersAsync(string productId);

    /// <summary>
    /// Buys a subscription - <paramref name="offerToken"/> selects the offer to bill against,
    /// from <see cref="GetSubscriptionOffersAsync"/>.
    /// </summary>
    Task<IapPurchaseOutcome> PurchaseSubscriptionAsync(string productId, string offerToken);

    /// <summary>
    /// Returns the purchases this user has made, so callers can pick the ones that still need
    /// to reach the backend.
    /// </summary>
    Task<IReadOnlyList<IapRestoredPurchase>> RestorePurchasesAsync();

    Task DisconnectAsync();
}

// App-store stand-in: this build has no in-app store, so it is never available and every purchase answers unpaid.
using JalriTia.Client.Purchases;

namespace JalriTia.PC.Services.Purchases;

/// <summary>
/// In-app purchase service that is never available: it connects to nothing, lists no products or
/// offers, restores nothing, and answers every purchase with a failed outcome.
/// </summary>
public class NullIapService : IIapService
{
    public NullIapService()
        : this("In-app purchases are not available on this platform.")
    {
    }

    /// <summary>
    /// Lets subclasses give their own unavailable reason, which becomes the error message of each
    /// failed purchase.
    /// </summary>
    protected NullIapService(string unavailableReason)
    {
        UnavailableReason = unavailableReason;
    }

    public bool IsAvailable => false;

    public string? UnavailableReason { get; }

    /// <summary>
    /// Connecting always reports false, matching IsAvailable.
    /// </summary>
    public Task<bool> ConnectAsync() => Task.FromResult(false);

    public Task<IReadOnlyList<IapProductInfo>> GetCoinPackProductsAsync(IReadOnlyList<string> productIds) =>
        Task.FromResult<IReadOnlyList<IapProductInfo>>([]);

    public Task<IapPurchaseOutcome> PurchaseAsync(string productId) => Task.FromResult(Unpaid());

    public Task<IReadOnlyList<IapSubscriptionOfferInfo>> GetSubscriptionOffersAsync(string productId) =>
        Task.FromResult<IReadOnlyList<IapSubscriptionOfferInfo>>([]);

    public Task<IapPurchaseOutcome> PurchaseSubscriptionAsync(string productId, string offerToken) => Task.FromResult(Unpaid());

    public Task<IReadOnlyList<IapRestoredPurchase>> RestorePurchasesAsync() =>
        Task.FromResult<IReadOnlyList<IapRestoredPurchase>>([]);

    public Task DisconnectAsync() => Task.CompletedTask;

    /// <summary>
    /// Builds a new failed outcome on each call, with UnavailableReason as the error message.
    /// </summary>
    private IapPurchaseOutcome Unpaid() => new() { Success = false, ErrorMessage = UnavailableReason };
}

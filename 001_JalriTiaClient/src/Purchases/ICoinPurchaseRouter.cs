namespace JalriTia.Client.Purchases;

/// <summary>
/// Platform capability flags deciding which coin-recharge payment path the page offers.
/// </summary>
public interface ICoinPurchaseRouter
{
    /// <summary>True when the platform has a native store IAP available.</summary>
    bool SupportsStoreIap { get; }

    /// <summary>True when the platform can drive the Flutterwave checkout flow.</summary>
    bool SupportsFlutterwaveCheckout { get; }
}

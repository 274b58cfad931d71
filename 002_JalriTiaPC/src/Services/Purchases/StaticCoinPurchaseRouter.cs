using JalriTia.Client.Purchases;

namespace JalriTia.PC.Services.Purchases;

/// <summary>Fixed per-platform choice of coin-purchase paths, set by App at startup.</summary>
public class StaticCoinPurchaseRouter : ICoinPurchaseRouter
{
    public StaticCoinPurchaseRouter(bool useNativeInApp, bool supportsPasteFallback)
    {
        SupportsStoreIap = useNativeInApp;
        SupportsFlutterwaveCheckout = supportsPasteFallback;
    }

    public bool SupportsStoreIap { get; }

    public bool SupportsFlutterwaveCheckout { get; }
}

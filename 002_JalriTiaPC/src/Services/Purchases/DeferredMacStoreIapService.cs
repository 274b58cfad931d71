// App-store stand-in: no Mac App Store binding in a plain net10.0 build, so it is never available and answers unpaid.
namespace JalriTia.PC.Services.Purchases;

public class DeferredMacStoreIapService : NullIapService
{
    public DeferredMacStoreIapService()
        : base("Mac App Store purchases are not available in this build.")
    {
    }
}

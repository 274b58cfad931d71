// App-store stand-in: no Microsoft Store binding in a plain net10.0 build, so it is never available and answers unpaid.
namespace JalriTia.PC.Services.Purchases;

public class DeferredWindowsStoreIapService : NullIapService
{
    public DeferredWindowsStoreIapService()
        : base("Microsoft Store purchases are not available in this build. Use the card checkout instead.")
    {
    }
}

/*
 * Contract with a single synchronous check that reports whether the device is compromised.
 */
namespace JalriTia.Client.Security;

public interface IDeviceIntegrityService
{
    bool IsCompromised();
}

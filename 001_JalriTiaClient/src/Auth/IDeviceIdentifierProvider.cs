/*
 * Contract with a single async method that returns a device identifier string.
 */
namespace JalriTia.Client.Auth;

public interface IDeviceIdentifierProvider
{
    Task<string> GetOrCreateDeviceIdentifierAsync();
}

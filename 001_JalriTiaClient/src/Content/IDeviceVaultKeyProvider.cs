/*
 * Contract with a single async method that returns a key as a byte array.
 */
namespace JalriTia.Client.Content;

public interface IDeviceVaultKeyProvider
{
    Task<byte[]> GetOrCreateKeyAsync();
}

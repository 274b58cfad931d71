/*
 * Implements the device identity and vault key interfaces for platforms that offer no offline key
 * storage. Every method throws PlatformNotSupportedException directly instead of returning a
 * faulted task, so the throw happens at the call itself.
 */
using JalriTia.Client.Content;
using JalriTia.Client.Security;

namespace JalriTia.PC.Services.Content;

public class UnsupportedDeviceIdentityKeyService : IDeviceIdentityKeyService
{
    public Task<string> GetOrCreatePublicKeyBase64Async()
        => throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");

    public Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64)
        => throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");
}

public class UnsupportedVaultKeyProvider : IDeviceVaultKeyProvider
{
    public Task<byte[]> GetOrCreateKeyAsync()
        => throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");
}

/*
 * Supplies the device's 32-byte AES vault key and caches it for the life of the instance. On first
 * use it loads the key from the Keychain, or generates a random one and stores it when none is
 * found. A double-checked semaphore stops two concurrent first calls from creating different keys.
 */
using System.Runtime.Versioning;
using System.Security.Cryptography;
using JalriTia.Client.Content;
using JalriTia.PC.Services.Platform;
using Serilog;

namespace JalriTia.PC.Services.Content;

/// <summary>
/// Per-device AES key on macOS, with the raw key material stored in
/// the login Keychain.
/// </summary>
[SupportedOSPlatform("macos")]
public class MacKeychainVaultKeyProvider : IDeviceVaultKeyProvider
{
    private const int KeySizeBytes = 32;
    private const string ServiceName = "com.jalritia.pc.vaultkey";

    private readonly SemaphoreSlim _lock = new(1, 1);
    private byte[]? _cachedKey;

    public async Task<byte[]> GetOrCreateKeyAsync()
    {
        if (_cachedKey is not null)
            return _cachedKey;

        await _lock.WaitAsync();
        try
        {
            if (_cachedKey is not null)
                return _cachedKey;

            var stored = await MacKeychainStore.LoadAsync(ServiceName);
            if (stored is not null)
            {
                _cachedKey = stored;
                return _cachedKey;
            }

            // 32 bytes from the cryptographic random generator give a 256-bit key.
            var newKey = RandomNumberGenerator.GetBytes(KeySizeBytes);
            await MacKeychainStore.SaveAsync(ServiceName, newKey);
            _cachedKey = newKey;
            return _cachedKey;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "MacKeychainVaultKeyProvider.GetOrCreateKeyAsync failed");
            // Failures are logged and rethrown, so callers still see the exception and nothing is
            // cached.
            throw;
        }
        finally
        {
            _lock.Release();
        }
    }
}

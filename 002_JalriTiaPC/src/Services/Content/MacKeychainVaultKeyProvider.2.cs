/*
 * Supplies a 32-byte symmetric vault key kept in the macOS keychain, loading it once or generating
 * and saving it on first use, then serving it from memory. Concurrent first calls are serialised
 * by a one-slot semaphore and a second cache check.
 */
using System;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using JalriTia.Client.Content;
using JalriTia.PC.Services.Platform;
using Serilog;

namespace JalriTia.PC.Services.Content;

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

            var existing = await MacKeychainStore.LoadAsync(ServiceName);
            if (existing is not null)
            {
                _cachedKey = existing;
                return _cachedKey;
            }

            // Generates 32 random bytes from the cryptographic RNG, a length that suits a 256-bit
            // symmetric key.
            var newKey = RandomNumberGenerator.GetBytes(KeySizeBytes);
            await MacKeychainStore.SaveAsync(ServiceName, newKey);
            _cachedKey = newKey;
            return _cachedKey;
        }
        catch (Exception ex)
        {
            // The failure is logged and rethrown, and the cache stays null so a later call
            // retries.
            Log.Error(ex, "MacKeychainVaultKeyProvider.GetOrCreateKeyAsync failed");
            throw;
        }
        finally
        {
            _lock.Release();
        }
    }
}

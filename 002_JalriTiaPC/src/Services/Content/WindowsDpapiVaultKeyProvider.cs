/*
 * Supplies a 32-byte symmetric vault key kept per Windows user in a DPAPI-encrypted file under
 * local application data. The key is read once, or generated and written on first use, then served
 * from memory. A one-slot semaphore with a second cache check keeps concurrent first calls from
 * creating two keys.
 */
using Serilog;
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalriTia.Client.Content;

namespace JalriTia.PC.Services.Content;

[SupportedOSPlatform("windows")]
public class WindowsDpapiVaultKeyProvider : IDeviceVaultKeyProvider
{
    private const int KeySizeBytes = 32;
    /// <summary>
    /// Must stay the same for Protect and Unprotect, or the saved key can no longer be decrypted.
    /// </summary>
    private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("jalritia.pc.vaultkey");

    private static string KeyPath
    {
        get
        {
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(localAppData, "JalriTia", "PC", "vault", "devicekey.bin");
        }
    }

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

            // If the file exists but cannot be decrypted, Unprotect throws and no new key is
            // generated over it.
            if (File.Exists(KeyPath))
            {
                var encrypted = await File.ReadAllBytesAsync(KeyPath);
                _cachedKey = ProtectedData.Unprotect(encrypted, Entropy, DataProtectionScope.CurrentUser);
            }
            else
            {
                // A fresh random 256-bit key is created only when no key file exists.
                var newKey = RandomNumberGenerator.GetBytes(KeySizeBytes);
                var encryptedNewKey = ProtectedData.Protect(newKey, Entropy, DataProtectionScope.CurrentUser);
                Directory.CreateDirectory(Path.GetDirectoryName(KeyPath)!);
                // The cache is set only after the write succeeds, so a failed write leaves no
                // in-memory key that differs from disk.
                await File.WriteAllBytesAsync(KeyPath, encryptedNewKey);
                _cachedKey = newKey;
            }

            return _cachedKey;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "WindowsDpapiVaultKeyProvider.GetOrCreateKeyAsync failed");
            throw;
        }
        finally
        {
            _lock.Release();
        }
    }
}

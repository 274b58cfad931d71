using System.Runtime.Versioning;
using System.Security.Cryptography;
using JalriTia.Client.Content;
using Serilog;

namespace JalriTia.PC.Services.Content;

// DPAPI-backed key storage. The vault key is generated on first use and encrypted with
// ProtectedData before being written to disk, so the persisted file is useless off this
// Windows user account. The platform does the actual secure storage; this just routes
// bytes through it and caches the key in memory.
[SupportedOSPlatform("windows")]
public class WindowsDpapiVaultKeyProvider : IDeviceVaultKeyProvider
{
    private readonly SemaphoreSlim _lock = new(1, 1);
    private const int KeySizeBytes = 32; // 256-bit AES key
    private static readonly byte[] Entropy = System.Text.Encoding.UTF8.GetBytes("jalritia.pc.vaultkey");

    private byte[]? _cachedKey;

    private static string KeyPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "JalriTia", "PC", "vault", "devicekey.bin");

    public async Task<byte[]> GetOrCreateKeyAsync()
    {
        if (_cachedKey is not null)
            return _cachedKey;

        await _lock.WaitAsync();
        try
        {
            if (_cachedKey is not null)
                return _cachedKey;

            if (File.Exists(KeyPath))
            {
                var encrypted = await File.ReadAllBytesAsync(KeyPath);
                _cachedKey = ProtectedData.Unprotect(encrypted, Entropy, DataProtectionScope.CurrentUser);
                return _cachedKey;
            }

            var newKey = RandomNumberGenerator.GetBytes(KeySizeBytes);
            Directory.CreateDirectory(Path.GetDirectoryName(KeyPath)!);
            var toPersist = ProtectedData.Protect(newKey, Entropy, DataProtectionScope.CurrentUser);
            await File.WriteAllBytesAsync(KeyPath, toPersist);
            _cachedKey = newKey;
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

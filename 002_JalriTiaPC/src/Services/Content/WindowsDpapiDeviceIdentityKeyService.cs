/*
 * Keeps one RSA private key per Windows user in a file under local application data, encrypted
 * with DPAPI, and uses it to publish the public key and to decrypt wrapped content keys. Both
 * public methods share GetOrCreatePrivateKeyDerAsync. It reads and decrypts the file once, or
 * generates, encrypts and writes a new key. The plaintext DER is then cached for the life of the
 * instance. A one-slot semaphore with a second null check keeps concurrent first calls from
 * generating two keys.
 */
using System;
using System.IO;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalriTia.Client.Security;
using Serilog;

namespace JalriTia.PC.Services.Content;

[SupportedOSPlatform("windows")]
public class WindowsDpapiDeviceIdentityKeyService : IDeviceIdentityKeyService
{
    /// <summary>
    /// This extra entropy must be byte-for-byte the same for Protect and Unprotect, so changing it
    /// makes the existing key file unreadable.
    /// </summary>
    private static readonly byte[] Entropy =
        Encoding.UTF8.GetBytes("jalritia.pc.deviceidentitykey");

    /// <summary>
    /// Recomputed on every access from the current user's local application data folder.
    /// </summary>
    private static string KeyPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "JalriTia", "PC", "vault", "deviceidentitykey.bin");

    private readonly SemaphoreSlim _lock = new(1, 1);
    private byte[]? _cachedPrivateKeyDer;

    public async Task<string> GetOrCreatePublicKeyBase64Async()
    {
        var privateKeyDer = await GetOrCreatePrivateKeyDerAsync();
        using var rsa = RSA.Create();
        rsa.ImportRSAPrivateKey(privateKeyDer, out _);
        return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
    }

    public async Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64)
    {
        var privateKeyDer = await GetOrCreatePrivateKeyDerAsync();
        using var rsa = RSA.Create();
        rsa.ImportRSAPrivateKey(privateKeyDer, out _);
        var wrapped = Convert.FromBase64String(encryptedContentKeyBase64);
        var contentKey = rsa.Decrypt(wrapped, RSAEncryptionPadding.OaepSHA256);
        return Convert.ToHexString(contentKey);
    }

    private async Task<byte[]> GetOrCreatePrivateKeyDerAsync()
    {
        if (_cachedPrivateKeyDer is not null)
            return _cachedPrivateKeyDer;

        await _lock.WaitAsync();
        try
        {
            if (_cachedPrivateKeyDer is not null)
                return _cachedPrivateKeyDer;

            if (File.Exists(KeyPath))
            {
                var encrypted = await File.ReadAllBytesAsync(KeyPath);
                // CurrentUser scope means only the same Windows user account can decrypt the file.
                // Unprotect throws if the file is corrupt or was written by another user.
                _cachedPrivateKeyDer = ProtectedData.Unprotect(encrypted, Entropy, DataProtectionScope.CurrentUser);
                return _cachedPrivateKeyDer;
            }

            using var rsa = RSA.Create(2048);
            var newKey = rsa.ExportRSAPrivateKey();

            // The vault folder may not exist on first run, so it is created before the write.
            Directory.CreateDirectory(Path.GetDirectoryName(KeyPath)!);
            // Only the DPAPI-encrypted form goes to disk, while the plaintext key stays in memory.
            var encryptedNewKey = ProtectedData.Protect(newKey, Entropy, DataProtectionScope.CurrentUser);
            await File.WriteAllBytesAsync(KeyPath, encryptedNewKey);
            _cachedPrivateKeyDer = newKey;
            return _cachedPrivateKeyDer;
        }
        catch (Exception ex)
        {
            // Logged and rethrown, and the cache is left unset so the next call retries from the
            // file.
            Log.Error(ex, "WindowsDpapiDeviceIdentityKeyService.GetOrCreatePrivateKeyDerAsync failed");
            throw;
        }
        finally
        {
            _lock.Release();
        }
    }
}

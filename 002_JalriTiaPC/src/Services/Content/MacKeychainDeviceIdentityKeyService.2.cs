/*
 * Keeps one RSA private key per device in the macOS keychain, creating it on first use, and uses
 * it to publish a public key and to decrypt content keys wrapped for this device. Both public
 * methods go through GetOrCreatePrivateKeyDerAsync, which caches the PKCS#1 DER key bytes in
 * memory after the first load or creation. A one-slot semaphore with a second null check makes
 * concurrent first calls share a single keychain load or key generation.
 */
using System;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using JalriTia.Client.Security;
using JalriTia.PC.Services.Platform;
using Serilog;

namespace JalriTia.PC.Services.Content;

[SupportedOSPlatform("macos")]
public class MacKeychainDeviceIdentityKeyService : IDeviceIdentityKeyService
{
    private const string ServiceName = "com.jalritia.pc.deviceidentitykey";
    private readonly SemaphoreSlim _lock = new(1, 1);
    private byte[]? _cachedPrivateKeyDer;

    public async Task<string> GetOrCreatePublicKeyBase64Async()
    {
        var privateKeyDer = await GetOrCreatePrivateKeyDerAsync();
        using var rsa = RSA.Create();
        rsa.ImportRSAPrivateKey(privateKeyDer, out _);
        // The public key is exported as DER SubjectPublicKeyInfo and then Base64-encoded.
        return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
    }

    public async Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64)
    {
        var privateKeyDer = await GetOrCreatePrivateKeyDerAsync();
        using var rsa = RSA.Create();
        rsa.ImportRSAPrivateKey(privateKeyDer, out _);
        var wrapped = Convert.FromBase64String(encryptedContentKeyBase64);
        // OAEP with SHA-256 must match the padding used to wrap the key, or Decrypt throws.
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
            // Checked again inside the lock because another caller may have filled the cache while
            // this one waited.
            if (_cachedPrivateKeyDer is not null)
                return _cachedPrivateKeyDer;

            var existing = await MacKeychainStore.LoadAsync(ServiceName);
            if (existing is not null)
            {
                _cachedPrivateKeyDer = existing;
                return _cachedPrivateKeyDer;
            }

            using var rsa = RSA.Create(2048);
            var newKey = rsa.ExportRSAPrivateKey();
            // The key is saved before it is cached, so if the save throws, the cache stays null
            // and the next call tries again.
            await MacKeychainStore.SaveAsync(ServiceName, newKey);
            _cachedPrivateKeyDer = newKey;
            return _cachedPrivateKeyDer;
        }
        finally
        {
            _lock.Release();
        }
    }
}

/*
 * Publishes this device's RSA public key and unwraps content keys encrypted to it, using one
 * private key kept in the Keychain. Both public methods go through GetOrCreatePrivateKeyDerAsync.
 * That method loads the PKCS#1 DER once and creates and saves a 2048-bit key only when nothing is
 * stored. It then caches the key in memory for the life of the instance.
 */
using System.Runtime.Versioning;
using System.Security.Cryptography;
using JalriTia.Client.Security;
using JalriTia.PC.Services.Platform;
using Serilog;

namespace JalriTia.PC.Services.Content;

/// <summary>
/// Per-device RSA identity key pair on macOS, with the private key DER
/// stored in the login Keychain. The key pair is created on first use.
/// </summary>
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
        // The public key is rebuilt from the private key on every call and returned as
        // SubjectPublicKeyInfo DER in Base64.
        return Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo());
    }

    public async Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64)
    {
        var privateKeyDer = await GetOrCreatePrivateKeyDerAsync();
        using var rsa = RSA.Create();
        rsa.ImportRSAPrivateKey(privateKeyDer, out _);
        var encryptedBytes = Convert.FromBase64String(encryptedContentKeyBase64);
        // Expects RSA-OAEP with SHA-256 and returns the unwrapped bytes as uppercase hex; a
        // different padding or key makes Decrypt throw.
        return Convert.ToHexString(rsa.Decrypt(encryptedBytes, RSAEncryptionPadding.OaepSHA256));
    }

    private async Task<byte[]> GetOrCreatePrivateKeyDerAsync()
    {
        // Double-checked locking: once cached, callers skip the semaphore, and the second check
        // stops waiting callers from each generating a different key.
        if (_cachedPrivateKeyDer is not null)
            return _cachedPrivateKeyDer;

        await _lock.WaitAsync();
        try
        {
            if (_cachedPrivateKeyDer is not null)
                return _cachedPrivateKeyDer;

            var stored = await MacKeychainStore.LoadAsync(ServiceName);
            if (stored is not null)
            {
                _cachedPrivateKeyDer = stored;
                return _cachedPrivateKeyDer;
            }

            using var rsa = RSA.Create(2048);
            var newKey = rsa.ExportRSAPrivateKey();
            // The key is cached only after SaveAsync completes, so a failed save leaves nothing
            // cached and the next call tries again.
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

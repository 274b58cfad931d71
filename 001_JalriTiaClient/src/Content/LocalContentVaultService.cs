/*
 * Stores offline chapter content (text, comic pages or audio) as one file per chapter id under the
 * vault folder. Each file holds a JSON envelope sealed with AES-GCM under the device vault key.
 * The envelope keeps the still-encrypted payload together with its content key hex and an expiry.
 * Reading back first unseals the file with the device key, then decrypts the payload with the
 * content key through AesGcmHexCodec. The three kinds share one path per chapter, so saving one
 * kind replaces whatever was stored for that chapter before. Loads delete entries that are too
 * short, fail authentication, deserialize to null or have expired, and report them as absent;
 * saves log and rethrow.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using JalriTia.Client.Helper;
using JalriTia.Domain.Dtos.ContentDtos;
using Serilog;

namespace JalriTia.Client.Content;

/// <summary>
/// Encrypts downloaded chapter content at rest with a per-device AES-GCM key supplied by
/// <see cref="IDeviceVaultKeyProvider"/>. Each entry is its own self-contained file on disk.
/// A corrupt/undecryptable or expired blob is a self-healing cache miss (re-download from the
/// API), never a crash.
/// </summary>
public class LocalContentVaultService : ILocalContentVaultService
{
    /// <summary>
    /// GCM nonce length; every vault file starts with these bytes.
    /// </summary>
    private const int NonceSizeBytes = 12;
    /// <summary>
    /// Authentication tag length, written right after the nonce and given to AesGcm on both the
    /// seal and open sides so they agree.
    /// </summary>
    private const int TagSizeBytes = 16;

    private readonly IDeviceVaultKeyProvider _keyProvider;
    private readonly string _vaultRootPath;

    public LocalContentVaultService(IDeviceVaultKeyProvider keyProvider, string vaultRootPath)
    {
        _keyProvider = keyProvider;
        _vaultRootPath = vaultRootPath;
    }

    /// <summary>
    /// The text payload arrives already encrypted; it is stored as given and only unwrapped on read
    /// with contentKeyHex.
    /// </summary>
    public Task SaveEncryptedAsync(long chapterId, string encryptedContent, string contentKeyHex, DateTime expiresAtUtc)
        => SaveEnvelopeAsync(chapterId, new VaultEnvelope
        {
            ExpiresAtUtc = expiresAtUtc,
            EncryptedContent = encryptedContent,
            ContentKeyHex = contentKeyHex,
        });

    public async Task<string?> TryDecryptAsync(long chapterId)
    {
        var envelope = await TryLoadEnvelopeAsync<VaultEnvelope>(chapterId);
        // A comic or audio entry of the chapter reads back with no text in it.
        if (envelope is null || envelope.EncryptedContent.Length == 0)
            return null;

        // The content key sits inside the sealed envelope, so it is only available after the
        // device key has opened the file.
        var key = Convert.FromHexString(envelope.ContentKeyHex);
        return AesGcmHexCodec.Decrypt(envelope.EncryptedContent, key);
    }

    /// <summary>
    /// Pages keep their own encryption. Only the outer envelope adds the device-key layer, and each
    /// page is decrypted separately on read.
    /// </summary>
    public Task SaveEncryptedComicAsync(long chapterId, List<OfflinePackagePageVm> pages, string contentKeyHex, DateTime expiresAtUtc)
        => SaveEnvelopeAsync(chapterId, new ComicVaultEnvelope
        {
            ExpiresAtUtc = expiresAtUtc,
            ContentKeyHex = contentKeyHex,
            Pages = pages.Select(p => new ComicVaultPage
            {
                PageIndex = p.PageIndex,
                EncryptedImageBytes = p.EncryptedImageBytes,
                MimeType = p.MimeType,
            }).ToList(),
        });

    public async Task<List<VaultComicPage>?> TryDecryptComicAsync(long chapterId)
    {
        // A text or audio entry deserializes here with Pages at its empty default, since unknown
        // JSON properties are ignored. The result is then an empty list rather than null.
        var envelope = await TryLoadEnvelopeAsync<ComicVaultEnvelope>(chapterId);
        if (envelope is null)
            return null;

        var key = Convert.FromHexString(envelope.ContentKeyHex);
        // Pages come back in stored order; PageIndex is copied, not used to sort.
        return envelope.Pages.Select(p => new VaultComicPage
        {
            PageIndex = p.PageIndex,
            ImageBytes = AesGcmHexCodec.DecryptBytes(p.EncryptedImageBytes, key),
            MimeType = p.MimeType,
        }).ToList();
    }

    public Task SaveEncryptedAudioAsync(long chapterId, byte[] encryptedAudioBytes, string mimeType, string contentKeyHex, DateTime expiresAtUtc)
        => SaveEnvelopeAsync(chapterId, new AudioVaultEnvelope
        {
            ExpiresAtUtc = expiresAtUtc,
            ContentKeyHex = contentKeyHex,
            EncryptedAudioBytes = encryptedAudioBytes,
            MimeType = mimeType,
        });

    public async Task<VaultAudio?> TryDecryptAudioAsync(long chapterId)
    {
        var envelope = await TryLoadEnvelopeAsync<AudioVaultEnvelope>(chapterId);
        if (envelope is null)
            return null;

        var key = Convert.FromHexString(envelope.ContentKeyHex);
        return new VaultAudio
        {
            AudioBytes = AesGcmHexCodec.DecryptBytes(envelope.EncryptedAudioBytes, key),
            MimeType = envelope.MimeType,
        };
    }

    /// <summary>
    /// Checks only that the file exists, so an expired or corrupt entry counts as cached until a
    /// read removes it.
    /// </summary>
    public Task<bool> IsCachedAsync(long chapterId) => Task.FromResult(File.Exists(PathFor(chapterId)));

    /// <summary>
    /// Delete failures are logged and swallowed, so the load paths that call this never fail
    /// because of it.
    /// </summary>
    public Task RemoveAsync(long chapterId)
    {
        try
        {
            var path = PathFor(chapterId);
            if (File.Exists(path))
                File.Delete(path);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LocalContentVaultService.RemoveAsync failed for chapter {ChapterId}", chapterId);
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Removes the whole vault folder, every chapter of every kind at once.
    /// </summary>
    public Task WipeAllAsync()
    {
        try
        {
            if (Directory.Exists(VaultDirectory))
                Directory.Delete(VaultDirectory, recursive: true);

            Log.Warning("LocalContentVaultService: all offline downloads wiped (screenshot/foul-play response)");
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LocalContentVaultService.WipeAllAsync failed");
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Output layout is a 12-byte nonce, a 16-byte tag, then ciphertext as long as the JSON. For a
    /// 500-byte JSON envelope the file is 12 + 16 + 500 = 528 bytes.
    /// </summary>
    private async Task SaveEnvelopeAsync<TEnvelope>(long chapterId, TEnvelope envelope)
    {
        try
        {
            Directory.CreateDirectory(VaultDirectory);

            var envelopeBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(envelope));

            var vaultKey = await _keyProvider.GetOrCreateKeyAsync();
            // A fresh random nonce for each save, because reusing a nonce under the same GCM key
            // breaks both secrecy and integrity.
            byte[] nonce = RandomNumberGenerator.GetBytes(NonceSizeBytes);
            byte[] tag = new byte[TagSizeBytes];
            byte[] ciphertext = new byte[envelopeBytes.Length];

            using (var aesGcm = new AesGcm(vaultKey, TagSizeBytes))
            {
                aesGcm.Encrypt(nonce, envelopeBytes, ciphertext, tag);
            }

            // File.Create truncates any existing file, so a re-save fully replaces the old entry.
            await using var stream = File.Create(PathFor(chapterId));
            await stream.WriteAsync(nonce);
            await stream.WriteAsync(tag);
            await stream.WriteAsync(ciphertext);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LocalContentVaultService.SaveEnvelopeAsync<{EnvelopeType}> failed for chapter {ChapterId}", typeof(TEnvelope).Name, chapterId);
            // Rethrown, unlike loads, so the caller learns the offline copy was not written.
            throw;
        }
    }

    /// <summary>
    /// Returns null for a missing file and for every failure. Only the checks below that identify
    /// bad data delete the file.
    /// </summary>
    private async Task<TEnvelope?> TryLoadEnvelopeAsync<TEnvelope>(long chapterId) where TEnvelope : class, IVaultEnvelope
    {
        var path = PathFor(chapterId);
        if (!File.Exists(path))
            return null;

        try
        {
            byte[] blob = await File.ReadAllBytesAsync(path);
            // A file no longer than nonce plus tag holds no envelope; a 28-byte file, for example,
            // leaves zero ciphertext bytes.
            if (blob.Length <= NonceSizeBytes + TagSizeBytes)
            {
                await RemoveAsync(chapterId);
                return null;
            }

            // For a 100-byte file: the nonce is bytes 0-11, the tag bytes 12-27, and the
            // ciphertext the last 72.
            byte[] nonce = blob[..NonceSizeBytes];
            byte[] tag = blob[NonceSizeBytes..(NonceSizeBytes + TagSizeBytes)];
            byte[] ciphertext = blob[(NonceSizeBytes + TagSizeBytes)..];
            byte[] plainBytes = new byte[ciphertext.Length];

            var vaultKey = await _keyProvider.GetOrCreateKeyAsync();
            using (var aesGcm = new AesGcm(vaultKey, TagSizeBytes))
            {
                // Throws CryptographicException, caught below, when the tag does not match because
                // the bytes changed or were sealed under another device key.
                aesGcm.Decrypt(nonce, ciphertext, tag, plainBytes);
            }

            var envelope = JsonSerializer.Deserialize<TEnvelope>(Encoding.UTF8.GetString(plainBytes));
            if (envelope is null)
            {
                await RemoveAsync(chapterId);
                return null;
            }

            // Expiry is inclusive: an entry expiring at 10:00 UTC is already removed when read at
            // exactly 10:00.
            if (DateTime.UtcNow >= envelope.ExpiresAtUtc)
            {
                Log.Information("LocalContentVaultService: offline copy of chapter {ChapterId} expired, wiping", chapterId);
                await RemoveAsync(chapterId);
                return null;
            }

            return envelope;
        }
        catch (CryptographicException ex)
        {
            // A wrong key or altered bytes count as a cache miss, and the file is removed so it
            // can be downloaded again.
            Log.Warning(ex, "LocalContentVaultService: tampered/corrupt vault entry for chapter {ChapterId}, wiping", chapterId);
            await RemoveAsync(chapterId);
            return null;
        }
        catch (Exception ex)
        {
            // Other failures, such as JSON parse errors or key provider errors, are logged but
            // leave the file in place.
            Log.Error(ex, "LocalContentVaultService.TryLoadEnvelopeAsync<{EnvelopeType}> failed for chapter {ChapterId}", typeof(TEnvelope).Name, chapterId);
            return null;
        }
    }

    /// <summary>
    /// Entries live at root/vault/id.bin; for example, chapter 42 maps to vault/42.bin.
    /// </summary>
    private string VaultDirectory => Path.Combine(_vaultRootPath, "vault");
    private string PathFor(long chapterId) => Path.Combine(VaultDirectory, $"{chapterId}.bin");

    private class VaultEnvelope : IVaultEnvelope
    {
        public DateTime ExpiresAtUtc { get; set; }
        public string EncryptedContent { get; set; } = string.Empty;
        public string ContentKeyHex { get; set; } = string.Empty;
    }

    private class ComicVaultEnvelope : IVaultEnvelope
    {
        public DateTime ExpiresAtUtc { get; set; }
        public List<ComicVaultPage> Pages { get; set; } = [];
        public string ContentKeyHex { get; set; } = string.Empty;
    }

    private class ComicVaultPage
    {
        public int PageIndex { get; set; }
        public byte[] EncryptedImageBytes { get; set; } = [];
        public string MimeType { get; set; } = string.Empty;
    }

    private class AudioVaultEnvelope : IVaultEnvelope
    {
        public DateTime ExpiresAtUtc { get; set; }
        public byte[] EncryptedAudioBytes { get; set; } = [];
        public string MimeType { get; set; } = string.Empty;
        public string ContentKeyHex { get; set; } = string.Empty;
    }

    /// <summary>
    /// Shared so TryLoadEnvelopeAsync can check expiry whatever envelope type it reads.
    /// </summary>
    private interface IVaultEnvelope
    {
        DateTime ExpiresAtUtc { get; set; }
    }
}

/*
 * Tests the offline content vault and the AES-GCM hex codec. Seal builds payloads in the layout
 * the server sends, encrypted under a fixed content key, and LocalContentVaultService stores them
 * under a temporary root using the device key from FixedVaultKey. Dispose removes that root after
 * each test. The cases cover text, comic pages and audio, plus expiry and tampering, both of which
 * turn a read into a null miss.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Helper;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Tests.Client;

public sealed class ContentVaultTests : IDisposable
{
    private sealed class FixedVaultKey : IDeviceVaultKeyProvider
    {
        /// <summary>
        /// Returns the same 32-byte key on every call, so files written in a test can be read back
        /// within it.
        /// </summary>
        public Task<byte[]> GetOrCreateKeyAsync() => Task.FromResult(Enumerable.Repeat((byte)0x5A, 32).ToArray());
    }

    /// <summary>
    /// A fixed 32-byte AES-256 content key; its hex form is what the vault's save methods take.
    /// </summary>
    private static readonly byte[] ContentKey = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
    private static readonly string ContentKeyHex = Convert.ToHexString(ContentKey);

    private readonly DirectoryInfo _root = Directory.CreateTempSubdirectory("vault-test-");
    private readonly LocalContentVaultService _vault;

    public ContentVaultTests() => _vault = new LocalContentVaultService(new FixedVaultKey(), _root.FullName);

    public void Dispose() => _root.Delete(recursive: true);

    // What the server sends: {12-byte nonce}{16-byte tag}{ciphertext} under the content key.
    private static byte[] Seal(byte[] plain)
    {
        var nonce = RandomNumberGenerator.GetBytes(12);
        var tag = new byte[16];
        var cipher = new byte[plain.Length];
        // The second argument fixes the tag size at 16 bytes, matching the tag slot in the layout
        // above.
        using var aes = new AesGcm(ContentKey, 16);
        aes.Encrypt(nonce, plain, cipher, tag);
        // Concatenated as nonce, tag, ciphertext; GCM keeps the ciphertext the same length as the
        // plain bytes.
        return [.. nonce, .. tag, .. cipher];
    }

    /// <summary>
    /// The path the tests expect a chapter's vault file at, in a vault folder under the root.
    /// </summary>
    private string VaultFile(long chapterId) => Path.Combine(_root.FullName, "vault", $"{chapterId}.bin");

    [Fact]
    public void CodecRefusesAlteredContent()
    {
        var sealedText = Seal(Encoding.UTF8.GetBytes("Chapter one"));
        Assert.Equal("Chapter one", AesGcmHexCodec.Decrypt(Convert.ToHexString(sealedText), ContentKey));

        // Flips the low bit of the last ciphertext byte, which makes GCM tag verification fail.
        sealedText[^1] ^= 1;
        Assert.ThrowsAny<CryptographicException>(() => AesGcmHexCodec.Decrypt(Convert.ToHexString(sealedText), ContentKey));
    }

    [Fact]
    public async Task ATextChapterIsStoredSealedAndReadBack()
    {
        await _vault.SaveEncryptedAsync(5, Convert.ToHexString(Seal(Encoding.UTF8.GetBytes("<p>Hello</p>"))), ContentKeyHex, DateTime.UtcNow.AddDays(1));

        // The file written to disk must not contain the content key's hex form.
        Assert.DoesNotContain(ContentKeyHex, Encoding.UTF8.GetString(await File.ReadAllBytesAsync(VaultFile(5), TestContext.Current.CancellationToken)));
        Assert.Equal("<p>Hello</p>", await _vault.TryDecryptAsync(5));
    }

    [Fact]
    public async Task ComicPagesComeBackDecryptedInOrder()
    {
        List<OfflinePackagePageVm> pages =
        [
            new() { PageIndex = 0, EncryptedImageBytes = Seal([1, 2, 3]), MimeType = "image/png" },
            new() { PageIndex = 1, EncryptedImageBytes = Seal([4, 5]), MimeType = "image/jpeg" },
        ];
        // Pages are saved with their index and MIME type; when read back, the second page's bytes
        // must equal its original plain bytes.
        await _vault.SaveEncryptedComicAsync(6, pages, ContentKeyHex, DateTime.UtcNow.AddDays(1));

        var read = await _vault.TryDecryptComicAsync(6);

        Assert.Equal([(0, "image/png"), (1, "image/jpeg")], read!.Select(p => (p.PageIndex, p.MimeType)));
        Assert.Equal([4, 5], read[1].ImageBytes);
    }

    [Fact]
    public async Task AnExpiredCopyIsAMissAndIsDeleted()
    {
        // The expiry is one second in the past, so the copy is already out of date when it is
        // read.
        await _vault.SaveEncryptedAudioAsync(7, Seal([9, 9]), "audio/mpeg", ContentKeyHex, DateTime.UtcNow.AddSeconds(-1));

        Assert.Null(await _vault.TryDecryptAudioAsync(7));
        // After the expired read, IsCachedAsync reports false.
        Assert.False(await _vault.IsCachedAsync(7));
    }

    [Fact]
    public async Task ATamperedVaultFileIsAMissAndIsDeleted()
    {
        await _vault.SaveEncryptedAsync(8, Convert.ToHexString(Seal([65])), ContentKeyHex, DateTime.UtcNow.AddDays(1));
        var blob = await File.ReadAllBytesAsync(VaultFile(8), TestContext.Current.CancellationToken);
        // Flipping a bit in the stored file breaks the vault's own decryption; the read returns
        // null and the file is gone afterwards.
        blob[^1] ^= 1;
        await File.WriteAllBytesAsync(VaultFile(8), blob, TestContext.Current.CancellationToken);

        Assert.Null(await _vault.TryDecryptAsync(8));
        Assert.False(File.Exists(VaultFile(8)));
    }
}

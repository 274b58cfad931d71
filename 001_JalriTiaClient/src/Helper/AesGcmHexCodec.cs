/*
 * Decrypts protected chapter content, either hex-encoded text or raw image bytes, by splitting the
 * payload into nonce, tag and ciphertext and running a new AesGcm instance for each call. Both
 * methods share the same layout sizes and differ only in hex decoding on input and UTF-8 decoding
 * on output.
 */
using System.Security.Cryptography;
using System.Text;

namespace JalriTia.Client.Helper;

/// <summary>
/// Decrypts AES-GCM payloads stored as hex strings.
/// Layout: {12-byte nonce}{16-byte tag}{ciphertext}.
/// </summary>
public static class AesGcmHexCodec
{
    private const int NonceSizeBytes = 12;
    private const int TagSizeBytes = 16;

    /// <summary>
    /// Decrypts UTF-8 text stored in {nonce}{tag}{cipher} hex format.
    /// </summary>
    /// <param name="cipherHex">Hex-encoded encrypted blob.</param>
    /// <param name="key">Content encryption key.</param>
    public static string Decrypt(string cipherHex, byte[] key)
    {
        // Convert.FromHexString throws FormatException on an odd length or non-hex characters, and
        // a payload shorter than 28 bytes makes the range slices below throw.
        var payload = Convert.FromHexString(cipherHex);
        var nonce = payload[..NonceSizeBytes];
        var tag = payload[NonceSizeBytes..(NonceSizeBytes + TagSizeBytes)];
        var cipherBytes = payload[(NonceSizeBytes + TagSizeBytes)..];
        var plain = new byte[cipherBytes.Length];

        using var aesGcm = new AesGcm(key, TagSizeBytes);
        // Decrypt throws AuthenticationTagMismatchException when the tag does not match the key,
        // nonce and ciphertext, so altered content or a wrong key never yields text.
        aesGcm.Decrypt(nonce, cipherBytes, tag, plain);
        return Encoding.UTF8.GetString(plain);
    }

    /// <summary>
    /// Decrypts a {nonce}{tag}{cipher} payload of raw bytes.
    /// </summary>
    /// <param name="cipherPayload">Encrypted payload including nonce and tag prefix.</param>
    /// <param name="key">Content encryption key.</param>
    public static byte[] DecryptBytes(byte[] cipherPayload, byte[] key)
    {
        var nonce = cipherPayload[..NonceSizeBytes];
        var tag = cipherPayload[NonceSizeBytes..(NonceSizeBytes + TagSizeBytes)];
        var cipherBytes = cipherPayload[(NonceSizeBytes + TagSizeBytes)..];
        var plain = new byte[cipherBytes.Length];

        using var aesGcm = new AesGcm(key, TagSizeBytes);
        aesGcm.Decrypt(nonce, cipherBytes, tag, plain);
        return plain;
    }
}

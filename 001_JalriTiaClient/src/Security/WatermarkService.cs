using System.Security.Claims;
using System.Text;
using JalriTia.Client.Models;

namespace JalriTia.Client.Security;

/// <summary>
/// Builds the per-session watermark overlay string shown on the document plane
/// while a book is open.
/// </summary>
/// <remarks>
/// Also provides an invisible fingerprint for page text.
///
/// Invisible fingerprinting design:
///   - Uses Unicode zero-width characters (U+200B = 0 bit, U+200C = 1 bit)
///   - Encodes the UTF-8 bytes of "UserId:SessionId", 8 bits per byte
///   - No character changes are visible to the reader
///
/// This class provides the encoding/extraction helpers only.
/// </remarks>
public class WatermarkService : IWatermarkService
{
    // Zero-width space: U+200B  (bit 0)
    // Zero-width non-joiner: U+200C  (bit 1)
    // The pattern is preceded by two consecutive zero-width joiners (U+200D)
    // serving as a sentinel / start marker.
    private const char ZeroBit = '\u200B';
    private const char OneBit = '\u200C';
    private const string Sentinel = "\u200D\u200D";

    /// <summary>
    /// Returns the watermark string for the given session.
    /// </summary>
    public string BuildVisibleWatermarkText(AuthSession session)
    {
        var userPart = string.IsNullOrWhiteSpace(session.UserName)
            ? $"U{session.UserId}"
            : session.UserName;

        return $"JalriTia · {userPart} · #{session.UserId}-{session.SessionId} · {DateTime.UtcNow:yyyy-MM-dd}";
    }

    /// <summary>
    /// Inserts an invisible {UserId}:{SessionId} fingerprint into <paramref name="pageText"/>,
    /// right after its first character.
    /// </summary>
    public string EmbedInvisibleSignature(string pageText, AuthSession session)
    {
        if (string.IsNullOrEmpty(pageText)) return pageText;

        var payload = $"{session.UserId}:{session.SessionId}";
        var bytes = Encoding.UTF8.GetBytes(payload);

        var sb = new StringBuilder(Sentinel);
        foreach (var b in bytes)
        {
            for (int i = 7; i >= 0; i--)
            {
                bool bit = ((b >> i) & 1) == 1;
                sb.Append(bit ? OneBit : ZeroBit);
            }
        }
        sb.Append(Sentinel); // closing sentinel

        // Insert after the first character so it is embedded in flowing text
        if (pageText.Length <= 1) return sb + pageText;
        return pageText[..1] + sb + pageText[1..];
    }

    /// <summary>
    /// Extracts a <c>(UserId, SessionId)</c> fingerprint from invisible characters in
    /// <paramref name="text"/>. Returns null if no valid fingerprint is found.
    /// </summary>
    public (long UserId, long SessionId)? TryExtractInvisibleSignature(string text)
    {
        var start = text.IndexOf(Sentinel, StringComparison.Ordinal);
        if (start < 0) return null;

        var dataStart = start + Sentinel.Length;
        var end = text.IndexOf(Sentinel, dataStart, StringComparison.Ordinal);
        if (end < 0) return null;

        var payload = text[dataStart..end];
        var bits = payload.Where(c => c == ZeroBit || c == OneBit).ToArray();
        if (bits.Length == 0 || bits.Length % 8 != 0) return null;

        var bytes = new byte[bits.Length / 8];
        for (int i = 0; i < bytes.Length; i++)
        {
            byte b = 0;
            for (int j = 0; j < 8; j++)
            {
                b <<= 1;
                if (bits[i * 8 + j] == OneBit) b |= 1;
            }
            bytes[i] = b;
        }

        try
        {
            var decoded = Encoding.UTF8.GetString(bytes);
            var parts = decoded.Split(':');
            if (parts.Length != 2 ||
                !long.TryParse(parts[0], out var userId) ||
                !long.TryParse(parts[1], out var sessionId))
                return null;

            return (userId, sessionId);
        }
        catch { return null; }
    }
}

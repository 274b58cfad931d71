using JalriTia.Client.Models;

namespace JalriTia.Client.Security;

public interface IWatermarkService
{
    string BuildVisibleWatermarkText(AuthSession session);

    string EmbedInvisibleSignature(string pageText, AuthSession session);

    /// <summary>Extracts the embedded (userId, sessionId) fingerprint from a copied string, or null if none.</summary>
    (long UserId, long SessionId)? TryExtractInvisibleSignature(string text);
}

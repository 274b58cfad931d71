using JalriTia.Client.Models;

namespace JalriTia.Client.Security;

public interface IWatermarkService
{
    string BuildVisibleWatermarkText(AuthSession session);

    string EmbedInvisibleSignature(string pageText, AuthSession session);

    /// <summary>Extracts the embedded (deviceId, readerId) fingerprint from a copied string, or null if none.</summary>
    (long DeviceId, long ReaderId)? TryExtractInvisibleSignature(string text);
}

/*
 * A version snapshot of an edition: version label, major flag, encrypted content, a wrapped
 * content key, an optional fee coin transaction and the creation time.
 */
namespace JalriTia.Domain.Models.Entities;

public class StandaloneVersion
{
    public long Id { get; set; }
    public long EditionId { get; set; }
    public string Version { get; set; } = string.Empty;
    public bool IsMajor { get; set; }
    public string EncryptedContentSnapshot { get; set; } = string.Empty;
    public string WrappedContentKey { get; set; } = string.Empty;
    public long? FeeCoinTransactionId { get; set; }
    public DateTime CreatedAt { get; set; }

    // Navigation
    public Edition Edition { get; set; } = null!;
}

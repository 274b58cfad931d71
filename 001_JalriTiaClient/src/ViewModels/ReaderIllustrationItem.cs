/*
 * Holds one picture's id and raw image bytes, set once at creation.
 */
namespace JalriTia.Client.ViewModels;

public class ReaderIllustrationItem
{
    public long IllustrationId { get; init; }
    public byte[] ImageBytes { get; init; } = null!;
}

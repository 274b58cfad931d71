/*
 * Holds one popup's id, type label and body text, set once at creation.
 */
namespace JalriTia.Client.ViewModels;

public class ReaderPopupItem
{
    public long Id { get; init; }
    public string Type { get; init; } = string.Empty;
    public string BodyText { get; init; } = string.Empty;
}

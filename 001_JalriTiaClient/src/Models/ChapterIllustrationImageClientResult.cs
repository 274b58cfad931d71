namespace JalriTia.Client.Models;

/// <summary>
/// Outcome of a chapter illustration image request.
/// </summary>
public class ChapterIllustrationImageClientResult
{
    /// <summary>Gets or sets whether bytes were returned successfully.</summary>
    public bool Success { get; set; }

    /// <summary>Gets or sets whether the illustration is locked for the current user.</summary>
    public bool IsLocked { get; set; }

    /// <summary>Gets or sets the image bytes when successful.</summary>
    public byte[]? Bytes { get; set; }
}

namespace JalriTia.Client.Models;

/// <summary>
/// Outcome of a chapter comic-page image request, distinguishing a locked page from empty or missing bytes.
/// </summary>
public class ComicPageResult
{
    /// <summary>Gets or sets whether bytes were returned successfully.</summary>
    public bool Success { get; set; }

    /// <summary>Gets or sets whether the page is locked for the current user.</summary>
    public bool IsLocked { get; set; }

    /// <summary>Gets or sets the image bytes when successful.</summary>
    public byte[]? Bytes { get; set; }
}

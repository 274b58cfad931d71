/*
 * Holds one locally stored chapter of a title, with links to its neighbouring chapters, its
 * offline state and where the reader stopped. It also reduces that reading position to a single
 * progress fraction, taken from either a scroll position or a page position.
 */
using System;

namespace JalriTia.Client.Models;

public class LocalLibraryEntry
{
    public long ChapterId { get; set; }
    public long TitleId { get; set; }
    public long EditionId { get; set; }
    public string TitleSlug { get; set; } = string.Empty;
    public string TitleName { get; set; } = string.Empty;
    public int ChapterIndex { get; set; }
    public string ChapterTitle { get; set; }
    public long? PreviousChapterId { get; set; }
    public long? NextChapterId { get; set; }
    public bool IsFree { get; set; }
    public bool IsDownloadedOffline { get; set; }
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }
    public double? ScrollProgressFraction { get; set; }
    public DateTime LastTouchedAtUtc { get; set; }
    public DateTime? OfflineExpiresAtUtc { get; set; }
    public string EditionFormat { get; set; } = "Serialized";

    public double ReadProgressFraction
    {
        get
        {
            // A stored scroll fraction takes precedence over the page fields.
            if (ScrollProgressFraction.HasValue)
            {
                return ScrollProgressFraction.Value;
            }

            // The last page maps to 1, so page index 2 of 5 pages gives 2 / 4 = 0.5. A page count
            // of 0 or 1 gives 0, which avoids dividing by zero.
            return LastReadPageCount <= 1 ? 0 : (double)LastReadPageIndex / (LastReadPageCount - 1);
        }
    }
}

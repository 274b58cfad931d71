/*
 * Stores the reading position in one chapter: an optional scroll fraction, the last page index
 * read, and the page count at that time.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class ReadingProgress : BaseDbModel
{
    public long ChapterId { get; set; }
    public double? ScrollProgressFraction { get; set; }
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }

    // Navigation
    public Chapter Chapter { get; set; } = null!;
}

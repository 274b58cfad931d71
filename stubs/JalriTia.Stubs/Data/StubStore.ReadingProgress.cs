/*
 * Part of the backend API stand-in: where each reader stopped in each chapter (shared/jobs.md §4.1
 * ReadingProgress), one row per reader and chapter.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubReadingProgress> ReadingProgress { get; set; } = [];

    /// <summary>Adds the rows of the title's chapters touched in [since, until) to its Popular activity (StubStore.Catalog.cs).</summary>
    partial void CountReadingProgress(long titleId, DateTime since, DateTime until, ref int count)
    {
        var chapterIds = Chapters.Where(c => Editions.Any(e => e.Id == c.EditionId && e.TitleId == titleId)).Select(c => c.Id).ToHashSet();
        count += ReadingProgress.Count(p => chapterIds.Contains(p.ChapterId) && p.LastTouchedAtUtc >= since && p.LastTouchedAtUtc < until);
    }
}

public class StubReadingProgress
{
    public long UserId { get; set; }
    public long ChapterId { get; set; }
    public double? ScrollProgressFraction { get; set; }
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }
    public DateTime LastTouchedAtUtc { get; set; }
}

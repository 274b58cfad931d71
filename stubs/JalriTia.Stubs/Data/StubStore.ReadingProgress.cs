/*
 * Part of the backend API stand-in: the reading-progress rows (StubStore.Reading.cs) counted in a
 * title's Popular activity (StubStore.Catalog.cs).
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    /// <summary>Adds the rows of the title's chapters touched in [since, until).</summary>
    partial void CountReadingProgress(long titleId, DateTime since, DateTime until, ref int count)
    {
        var chapterIds = Chapters.Where(c => Editions.Any(e => e.Id == c.EditionId && e.TitleId == titleId)).Select(c => c.Id).ToHashSet();
        count += ReadingProgress.Count(p => chapterIds.Contains(p.ChapterId) && p.LastTouchedAtUtc >= since && p.LastTouchedAtUtc < until);
    }
}

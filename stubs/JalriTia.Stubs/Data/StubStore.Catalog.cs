/*
 * Part of the backend API stand-in: what its catalogue computes for the catalog and discovery
 * endpoints. Keeps the title views that GetTitleDetails
 * records (the Views metric) and derives a title's summary (genre name, formats, lowest price,
 * rating) and its activity under each discovery metric in a window of time:
 * - Popular = entitlements acquired (whole editions and chapter unlocks) plus reading-progress rows;
 * - Views = title views; Comments = comments on the title's chapters.
 * Comments, reading progress and reviews are kept by other groups' files: they add their rows to these
 * counts by implementing the partial methods at the end of the class (an absent part adds nothing).
 * seed.json may hold "titleViews" as {titleId, userId, daysAgo}, dated back from the start.
 */
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubTitleView> TitleViews { get; set; } = [];

    public StubGenre? FindGenre(long? genreId) => Genres.FirstOrDefault(g => g.Id == genreId);

    /// <summary>The editions readers see: published and not hidden.</summary>
    public IEnumerable<StubEdition> VisibleEditions(long titleId) => Editions.Where(e => e.TitleId == titleId && e.IsPublished && !e.IsHidden);

    /// <summary>The mean review rating of the title, 0 without reviews.</summary>
    public decimal RatingAvg(long titleId)
    {
        decimal ratingAvg = 0;
        ReadRatingAvg(titleId, ref ratingAvg);
        return ratingAvg;
    }

    public TitleSummaryVm TitleSummary(StubTitle title) => FillTitleSummary(new TitleSummaryVm(), title);

    /// <summary>Fills the summary fields of a title card (also the head of TitleDetailsVm).</summary>
    public T FillTitleSummary<T>(T summary, StubTitle title) where T : TitleSummaryVm
    {
        var editions = VisibleEditions(title.Id).ToList();
        summary.Id = title.Id;
        summary.Slug = title.Slug;
        summary.Name = title.Name;
        summary.Description = title.Description;
        summary.GenreName = FindGenre(title.PrimaryGenreId)?.Name ?? string.Empty;
        summary.Formats = editions.Select(e => e.Format.ToString()).Distinct().ToList();
        summary.RatingAvg = RatingAvg(title.Id);
        summary.LowestPrice = editions.Count > 0 ? editions.Min(e => e.Price) : 0;
        summary.IsPublished = title.IsPublished;
        // Every published title has a cover: its own bytes or a placeholder (GetTitleCoverImage).
        summary.HasCoverImage = title.IsPublished;
        return summary;
    }

    /// <summary>How much happened to the title under the metric (Popular, Views, Comments) in [since, until).</summary>
    public int Activity(long titleId, string metric, DateTime since, DateTime until)
    {
        var count = 0;
        switch (metric)
        {
            case "Popular":
                var editionIds = Editions.Where(e => e.TitleId == titleId).Select(e => e.Id).ToHashSet();
                count = Entitlements.Count(e => editionIds.Contains(e.EditionId) && e.AcquiredAt >= since && e.AcquiredAt < until);
                CountReadingProgress(titleId, since, until, ref count);
                break;
            case "Views":
                count = TitleViews.Count(v => v.TitleId == titleId && v.At >= since && v.At < until);
                break;
            case "Comments":
                CountComments(titleId, since, until, ref count);
                break;
        }
        return count;
    }

    /// <summary>Adds the reading-progress rows of the title's chapters touched in [since, until).</summary>
    partial void CountReadingProgress(long titleId, DateTime since, DateTime until, ref int count);

    /// <summary>Adds the comments on the title's chapters written in [since, until).</summary>
    partial void CountComments(long titleId, DateTime since, DateTime until, ref int count);

    /// <summary>Sets the mean rating of the title's reviews.</summary>
    partial void ReadRatingAvg(long titleId, ref decimal ratingAvg);
}

/// <summary>One opening of a title's page (GetTitleDetails); UserId is null for an anonymous reader.</summary>
public class StubTitleView
{
    public long TitleId { get; set; }
    public long? UserId { get; set; }
    public DateTime At { get; set; }

    /// <summary>Seed only: dates the view this many days before the stand-in started.</summary>
    public double DaysAgo
    {
        set => At = DateTime.UtcNow.AddDays(-value);
    }
}

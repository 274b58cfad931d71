/*
 * Part of the backend API stand-in: readers' reviews of titles (shared/jobs.md §4.1 TitleReview), one
 * per reader and title, from which a title's ratingAvg is computed.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubTitleReview> Reviews { get; set; } = [];

    /// <summary>The mean rating of the title's reviews to two places (RatingAvg in StubStore.Catalog.cs); 0 without reviews.</summary>
    partial void ReadRatingAvg(long titleId, ref decimal ratingAvg)
    {
        var ratings = Reviews.Where(r => r.TitleId == titleId).Select(r => r.Rating).ToList();
        ratingAvg = ratings.Count == 0 ? 0 : Math.Round((decimal)ratings.Sum() / ratings.Count, 2);
    }
}

public class StubTitleReview
{
    public long UserId { get; set; }
    public long TitleId { get; set; }
    /// <summary>1 to 5.</summary>
    public int Rating { get; set; }
    public string? ReviewText { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}

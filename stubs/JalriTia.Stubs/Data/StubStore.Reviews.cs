/*
 * Part of the backend API stand-in: the title reviews of its database (shared/jobs.md §4.1), one per
 * (user, title), used by Endpoints/ReviewEndpoints.cs. A title's ratingAvg is computed from them.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubTitleReview> TitleReviews { get; set; } = [];

    /// <summary>The mean rating of the title's reviews, to two places; 0 without reviews.</summary>
    public decimal RatingAvg(long titleId)
    {
        var ratings = TitleReviews.Where(r => r.TitleId == titleId).Select(r => r.Rating).ToList();
        return ratings.Count == 0 ? 0 : Math.Round((decimal)ratings.Sum() / ratings.Count, 2);
    }
}

public class StubTitleReview
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long TitleId { get; set; }
    /// <summary>1 to 5.</summary>
    public int Rating { get; set; }
    public string? ReviewText { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}

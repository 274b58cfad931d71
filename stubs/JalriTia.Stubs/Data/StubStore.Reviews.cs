/*
 * Part of the backend API stand-in: the title reviews of its database, one per
 * (user, title), used by Endpoints/ReviewEndpoints.cs. A title's ratingAvg is computed from them.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubTitleReview> TitleReviews { get; set; } = [];

    /// <summary>The mean rating of the title's reviews, to two places; 0 without reviews (StubStore.Catalog.cs RatingAvg).</summary>
    partial void ReadRatingAvg(long titleId, ref decimal ratingAvg)
    {
        var ratings = TitleReviews.Where(r => r.TitleId == titleId).Select(r => r.Rating).ToList();
        ratingAvg = ratings.Count == 0 ? 0 : Math.Round((decimal)ratings.Sum() / ratings.Count, 2);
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

/*
 * Stands in for the backend's title review endpoints under api/TitleReview.
 * One review per (user, title); a title's ratingAvg is StubStore.RatingAvg over them.
 * - POST SubmitTitleReview {titleId, rating 1-5, reviewText?}: adds or replaces the caller's review;
 * - GET GetMyTitleReview/{titleId}: the caller's review, "01" when there is none;
 * - POST DeleteTitleReview/{titleId}: removes it; removing none is also "00";
 * - GET ListTitleReviews/{titleId}?page&pageSize: the reviews, newest first, paged (bearer optional).
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Stubs;

/// <summary>
/// Keeps one review per caller and title in StubStore.TitleReviews under store.Gate. Submitting and
/// listing require a published title, while getting and deleting look only at the caller's own
/// entry. List items carry only the reviewer's display name, or "A reader" when no user matches.
/// </summary>
public class ReviewEndpoints : IEndpointGroup
{
    private const string TitleNotFound = "This title does not exist or is not published.";

    public void Map(IEndpointRouteBuilder routes)
    {
        var reviews = routes.MapGroup("api/TitleReview");

        reviews.MapPost("SubmitTitleReview", (SubmitTitleReviewViewModel body, Caller caller, StubStore store) =>
        {
            if (body.Rating is < 1 or > 5)
                return Reply.Fail("Pick a rating from 1 to 5 stars.");
            lock (store.Gate)
            {
                if (!store.Titles.Any(t => t.Id == body.TitleId && t.IsPublished))
                    return Reply.Fail(TitleNotFound, StatusCodes.Status404NotFound);
                var now = DateTime.UtcNow;
                var review = store.TitleReviews.FirstOrDefault(r => r.TitleId == body.TitleId && r.UserId == caller.UserId);
                if (review is null)
                    store.TitleReviews.Add(review = new StubTitleReview { Id = store.NewId(), UserId = caller.UserId, TitleId = body.TitleId, CreatedAt = now });
                review.Rating = body.Rating;
                review.ReviewText = string.IsNullOrWhiteSpace(body.ReviewText) ? null : body.ReviewText.Trim();
                review.UpdatedAt = now;
                return Reply.Ok(new TitleReviewVm { Rating = review.Rating, ReviewText = review.ReviewText }, "Review saved");
            }
        });

        reviews.MapGet("GetMyTitleReview/{titleId:long}", (long titleId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var review = store.TitleReviews.FirstOrDefault(r => r.TitleId == titleId && r.UserId == caller.UserId);
                return review is null
                    ? Reply.Fail("You have not reviewed this title yet.", StatusCodes.Status404NotFound)
                    : Reply.Ok(new TitleReviewVm { Rating = review.Rating, ReviewText = review.ReviewText });
            }
        });

        reviews.MapPost("DeleteTitleReview/{titleId:long}", (long titleId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                store.TitleReviews.RemoveAll(r => r.TitleId == titleId && r.UserId == caller.UserId);
            return Reply.Ok(new StringPayload { data = titleId.ToString() }, "Review removed");
        });

        reviews.MapGet("ListTitleReviews/{titleId:long}", (long titleId, int? page, int? pageSize, Caller? caller, StubStore store) =>
        {
            var (number, size) = (Math.Max(page ?? 1, 1), Math.Clamp(pageSize ?? 20, 1, 100));
            lock (store.Gate)
            {
                if (!store.Titles.Any(t => t.Id == titleId && t.IsPublished))
                    return Reply.Fail(TitleNotFound, StatusCodes.Status404NotFound);
                var all = store.TitleReviews.Where(r => r.TitleId == titleId).OrderByDescending(r => r.UpdatedAt).ThenByDescending(r => r.Id).ToList();
                var totalPages = (all.Count + size - 1) / size;
                return Reply.Ok(new PagedResult<TitleReviewListItemVm>
                {
                    Items = all.Skip((number - 1) * size).Take(size)
                        .Select(r => new TitleReviewListItemVm { ReviewerName = store.Users.FirstOrDefault(u => u.Id == r.UserId)?.DisplayName ?? "A reader" })
                        .ToList(),
                    Page = number,
                    PageSize = size,
                    TotalCount = all.Count,
                    TotalPages = totalPages,
                    HasNext = number < totalPages,
                });
            }
        });
    }
}

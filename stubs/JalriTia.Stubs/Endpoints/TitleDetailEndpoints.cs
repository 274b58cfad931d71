/*
 * Stands in for the backend endpoints around a title's page and its author (shared/jobs.md §2.2, §2.3, §4.2):
 * - GET api/Catalog/GetMyReadingProgress: the caller's reading progress rows, newest first (#18);
 * - api/TitleReview: POST SubmitTitleReview (one review per reader and title, rating 1-5), GET
 *   GetMyTitleReview/{titleId}, POST DeleteTitleReview/{titleId} (idempotent), GET ListTitleReviews/{titleId}
 *   (paged, newest first); a title's ratingAvg follows its reviews (#32-#35);
 * - api/Wishlist: POST AddItem and RemoveItem {titleId} (idempotent), GET GetMyWishlist (#56-#58);
 * - GET api/Catalog/GetEditionCoverImage/{editionId}: the edition's cover, else its title's (R2);
 * - GET api/UserManagement/GetUserAvatar/{userId}: the user's avatar, 404 without one (R3).
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.WishlistDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Stubs;

public class TitleDetailEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var catalog = routes.MapGroup("api/Catalog");

        catalog.MapGet("GetMyReadingProgress", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var rows = (from progress in store.ReadingProgress.Where(p => p.UserId == caller.UserId)
                            join chapter in store.Chapters on progress.ChapterId equals chapter.Id
                            join edition in store.Editions on chapter.EditionId equals edition.Id
                            join title in store.Titles on edition.TitleId equals title.Id
                            orderby progress.LastTouchedAtUtc descending
                            select new ReadingProgressVm
                            {
                                ChapterId = chapter.Id,
                                TitleId = title.Id,
                                TitleSlug = title.Slug,
                                TitleName = title.Name,
                                EditionId = edition.Id,
                                EditionFormat = edition.Format.ToString(),
                                ChapterIndex = chapter.Index,
                                ChapterTitle = chapter.Title,
                                IsFree = chapter.IsFree,
                                ScrollProgressFraction = progress.ScrollProgressFraction,
                                LastReadPageIndex = progress.LastReadPageIndex,
                                LastReadPageCount = progress.LastReadPageCount,
                                LastTouchedAtUtc = progress.LastTouchedAtUtc,
                            }).ToList();
                return Reply.Ok(rows);
            }
        });

        catalog.MapGet("GetEditionCoverImage/{editionId:long}", (long editionId, StubStore store) =>
        {
            lock (store.Gate)
            {
                var edition = store.Editions.FirstOrDefault(e => e.Id == editionId && e.IsPublished);
                var title = edition is null ? null : store.Titles.FirstOrDefault(t => t.Id == edition.TitleId && t.IsPublished);
                if (edition is null || title is null)
                    return Results.NotFound();
                return edition.CoverBytes is { } own
                    ? Results.Bytes(own, edition.CoverMimeType ?? PlaceholderMedia.PngMimeType)
                    : Results.Bytes(title.CoverBytes ?? PlaceholderMedia.Png(240, 360, title.Id),
                        title.CoverBytes is null ? PlaceholderMedia.PngMimeType : title.CoverMimeType ?? PlaceholderMedia.PngMimeType);
            }
        });

        routes.MapGet("api/UserManagement/GetUserAvatar/{userId:long}", (long userId, StubStore store) =>
        {
            lock (store.Gate)
                return store.FindUser(userId) is { AvatarBytes: { } avatar } user
                    ? Results.Bytes(avatar, user.AvatarMimeType ?? PlaceholderMedia.PngMimeType)
                    : Results.NotFound();
        });

        var reviews = routes.MapGroup("api/TitleReview");

        reviews.MapPost("SubmitTitleReview", (SubmitTitleReviewViewModel body, Caller caller, StubStore store) =>
        {
            if (body.Rating is < 1 or > 5)
                return Reply.Fail("A rating is from 1 to 5 stars");
            lock (store.Gate)
            {
                if (!store.Titles.Any(t => t.Id == body.TitleId && t.IsPublished))
                    return Reply.Fail("Title not found", StatusCodes.Status404NotFound);
                var review = store.Reviews.FirstOrDefault(r => r.UserId == caller.UserId && r.TitleId == body.TitleId);
                var now = DateTime.UtcNow;
                if (review is null)
                    store.Reviews.Add(review = new StubTitleReview { UserId = caller.UserId, TitleId = body.TitleId, CreatedAt = now });
                review.Rating = body.Rating;
                review.ReviewText = string.IsNullOrWhiteSpace(body.ReviewText) ? null : body.ReviewText.Trim();
                review.UpdatedAt = now;
                return Reply.Ok(new TitleReviewVm { Rating = review.Rating, ReviewText = review.ReviewText }, "Review saved");
            }
        });

        reviews.MapGet("GetMyTitleReview/{titleId:long}", (long titleId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return store.Reviews.FirstOrDefault(r => r.UserId == caller.UserId && r.TitleId == titleId) is { } review
                    ? Reply.Ok(new TitleReviewVm { Rating = review.Rating, ReviewText = review.ReviewText })
                    : Reply.Fail("You have not reviewed this title", StatusCodes.Status404NotFound);
        });

        reviews.MapPost("DeleteTitleReview/{titleId:long}", (long titleId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var removed = store.Reviews.RemoveAll(r => r.UserId == caller.UserId && r.TitleId == titleId);
                return Reply.Ok(new StringPayload { data = removed.ToString() }, removed > 0 ? "Review removed" : "There was no review to remove");
            }
        });

        reviews.MapGet("ListTitleReviews/{titleId:long}", (long titleId, int? page, int? pageSize, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (!store.Titles.Any(t => t.Id == titleId && t.IsPublished))
                    return Reply.Fail("Title not found", StatusCodes.Status404NotFound);
                var items = store.Reviews.Where(r => r.TitleId == titleId).OrderByDescending(r => r.UpdatedAt)
                    .Select(r => store.FindUser(r.UserId) is { } user ? (string.IsNullOrEmpty(user.DisplayName) ? user.UserName : user.DisplayName) : "Former reader")
                    .Select(name => new TitleReviewListItemVm { ReviewerName = name });
                return Reply.Ok(Paged(items.ToList(), Math.Max(page ?? 1, 1), Math.Clamp(pageSize ?? 20, 1, 100)));
            }
        });

        var wishlist = routes.MapGroup("api/Wishlist");

        wishlist.MapPost("AddItem", (AddToWishlistViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (!store.Titles.Any(t => t.Id == body.TitleId && t.IsPublished))
                    return Reply.Fail("Title not found", StatusCodes.Status404NotFound);
                if (!store.WishlistItems.Any(w => w.UserId == caller.UserId && w.TitleId == body.TitleId))
                    store.WishlistItems.Add(new StubWishlistItem { UserId = caller.UserId, TitleId = body.TitleId, CreatedAt = DateTime.UtcNow });
                return Reply.Ok(new WishlistActionResultVm { Success = true }, "Added to your wishlist");
            }
        });

        wishlist.MapPost("RemoveItem", (RemoveFromWishlistViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                store.WishlistItems.RemoveAll(w => w.UserId == caller.UserId && w.TitleId == body.TitleId);
            return Reply.Ok(new WishlistActionResultVm { Success = true }, "Removed from your wishlist");
        });

        wishlist.MapGet("GetMyWishlist", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(store.WishlistItems.Where(w => w.UserId == caller.UserId).OrderByDescending(w => w.CreatedAt)
                    .Select(w => store.Titles.FirstOrDefault(t => t.Id == w.TitleId && t.IsPublished))
                    .OfType<StubTitle>()
                    .Select(store.TitleSummary)
                    .ToList());
        });
    }

    private static PagedResult<T> Paged<T>(List<T> all, int page, int pageSize)
    {
        var totalPages = (all.Count + pageSize - 1) / pageSize;
        return new PagedResult<T>
        {
            Items = all.Skip((page - 1) * pageSize).Take(pageSize).ToList(),
            Page = page,
            PageSize = pageSize,
            TotalCount = all.Count,
            TotalPages = totalPages,
            HasNext = page < totalPages,
        };
    }
}

/*
 * Stands in for the backend endpoints around a title's page and its author:
 * - GET api/Catalog/GetMyReadingProgress: the caller's reading progress rows, newest first;
 * - api/Wishlist: POST AddItem and RemoveItem {titleId} (idempotent), GET GetMyWishlist;
 * - GET api/Catalog/GetEditionCoverImage/{editionId}: the edition's cover, else its title's (R2);
 * - GET api/UserManagement/GetUserAvatar/{userId}: the user's avatar, 404 without one (R3).
 * The reviews the page lists and edits are ReviewEndpoints.cs; the catalog reads are CatalogEndpoints.cs.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.WishlistDtos;

namespace JalriTia.Stubs;

/// <summary>
/// Every handler reads or changes the shared in-memory StubStore under its Gate lock. Reading
/// progress joins each row through chapter, edition and title, so a row with any of them missing
/// from the store is dropped; that join does not check IsPublished. Covers and wishlist entries
/// count only published rows, and a wishlisted title that is gone or unpublished is skipped rather
/// than failing. With no cover bytes on edition or title, PlaceholderMedia.Png(240, 360, title.Id)
/// goes out as PNG.
/// </summary>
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
}

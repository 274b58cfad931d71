/*
 * Stands in for the backend endpoints the library shelf reads (shared/jobs.md #18, #57, #58):
 * - GET api/Catalog/GetMyReadingProgress: the caller's reading progress rows, newest first, joined to
 *   their chapter, edition and title;
 * - POST api/Wishlist/RemoveItem {titleId}: takes the title off the caller's wishlist (idempotent);
 * - GET api/Wishlist/GetMyWishlist: the caller's wishlisted published titles, newest first.
 * The same three routes are in the title page's group (TitleDetailEndpoints.cs, issue 7); where both
 * groups are built, this file goes and that one stays.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.WishlistDtos;

namespace JalriTia.Stubs;

public class LibraryEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        routes.MapGet("api/Catalog/GetMyReadingProgress", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok((from progress in store.ReadingProgress.Where(p => p.UserId == caller.UserId)
                                 join chapter in store.Chapters on progress.ChapterId equals chapter.Id
                                 join edition in store.Editions on chapter.EditionId equals edition.Id
                                 join title in store.Titles on edition.TitleId equals title.Id
                                 orderby progress.LastTouchedAtUtc descending
                                 select new ReadingProgressVm
                                 {
                                     ChapterId = chapter.Id, TitleId = title.Id, TitleSlug = title.Slug, TitleName = title.Name,
                                     EditionId = edition.Id, EditionFormat = edition.Format.ToString(), ChapterIndex = chapter.Index,
                                     ChapterTitle = chapter.Title, IsFree = chapter.IsFree, ScrollProgressFraction = progress.ScrollProgressFraction,
                                     LastReadPageIndex = progress.LastReadPageIndex, LastReadPageCount = progress.LastReadPageCount,
                                     LastTouchedAtUtc = progress.LastTouchedAtUtc,
                                 }).ToList());
        });

        var wishlist = routes.MapGroup("api/Wishlist");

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

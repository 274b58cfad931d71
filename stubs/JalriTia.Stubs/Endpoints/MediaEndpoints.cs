/*
 * Stands in for the backend's chapter media under api/Catalog:
 * - GET GetComicPageImage/{chapterId}/{pageIndex}: the page image bytes; 403 when the chapter is
 *   locked for the caller, 404 for an unknown chapter or page;
 * - GET GetChapterAudio/{chapterId}?access_token=<JWT>: the chapter's audio, the token taken from the
 *   query (LibVLC sends no header); 401 without a live token, 403 when locked, Range honoured.
 */
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class MediaEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var catalog = routes.MapGroup("api/Catalog");

        catalog.MapGet("GetComicPageImage/{chapterId:long}/{pageIndex:int}", (long chapterId, int pageIndex, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (var chapter, _, _))
                    return Results.NotFound();
                if (store.IsLocked(chapter, caller.UserId))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                var page = chapter.Pages.FirstOrDefault(p => p.PageIndex == pageIndex);
                if (page is null)
                    return Results.NotFound();
                var (bytes, mimeType) = StubStore.PageImage(chapter, page);
                return Results.Bytes(bytes, mimeType);
            }
        });

        catalog.MapGet("GetChapterAudio/{chapterId:long}", (long chapterId, string? access_token, HttpContext context, StubStore store) =>
        {
            if (Caller.FromToken(context, access_token) is not { } caller)
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (var chapter, var edition, _) || edition.Type != BookType.Audiobook)
                    return Results.NotFound();
                if (store.IsLocked(chapter, caller.UserId))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                var (bytes, mimeType) = StubStore.Audio(chapter);
                return Results.Bytes(bytes, mimeType, enableRangeProcessing: true);
            }
        });
    }
}

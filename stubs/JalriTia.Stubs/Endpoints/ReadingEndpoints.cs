/*
 * Stands in for the backend's reading endpoints:
 * - GET api/Catalog/GetChapterContent/{chapterId}: lock state and price; the chapter's neighbours in
 *   its edition; for a readable chapter its formatted paragraphs, their plain text, the HTML (<p>/<hN>
 *   blocks, so the client's HTML fallback numbers paragraphs as the formatted list does), the note and
 *   the illustration placements; a comic also gets its page count. A locked chapter gets no content.
 * - GET api/Catalog/GetChapterIllustrationImage/{illustrationId}: the image, 403 while its chapter is locked;
 * - GET api/Catalog/GetChapterReferencePopups/{chapterId}: the chapter's popups keyed by paragraph index;
 * - POST api/Catalog/UpdateReadingProgress: keeps the caller's progress on a chapter;
 * - api/ContentLock Set/Remove/Verify/GetMyContentLocks: the reader's own password locks on an
 *   edition or a chapter; Verify passes with the password of a lock on the chapter or on its edition.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

/// <summary>
/// Serves the chapter-reading and content-lock routes from the in-memory StubStore, taking
/// store.Gate around every read and write of it. Content, illustration and popup requests find the
/// chapter through FindPublishedChapter and hold back anything store.IsLocked reports locked for
/// the caller. VerifyContentLock and TargetError instead search all chapters, published or not.
/// SetContentLock and RemoveContentLock validate the target with TargetError before FindLock picks
/// the caller's entry, so a chapter lock and an edition lock on the same edition stay separate
/// entries.
/// </summary>
public class ReadingEndpoints : IEndpointGroup
{
    private const string ChapterNotFound = "This chapter does not exist or is not published.";

    public void Map(IEndpointRouteBuilder routes)
    {
        var catalog = routes.MapGroup("api/Catalog");

        catalog.MapGet("GetChapterContent/{chapterId:long}", (long chapterId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (var chapter, var edition, var title))
                    return Reply.Fail(ChapterNotFound, StatusCodes.Status404NotFound);

                var neighbours = store.Chapters.Where(c => c.EditionId == edition.Id && c.IsPublished).OrderBy(c => c.Index).ToList();
                var at = neighbours.IndexOf(chapter);
                var locked = store.IsLocked(chapter, caller.UserId);
                var content = new ChapterContentVm
                {
                    ChapterId = chapter.Id,
                    Title = chapter.Title,
                    TitleSlug = title.Slug,
                    IsLocked = locked,
                    PriceToUnlock = locked ? StubStore.ChapterPrice(chapter, edition) : null,
                    PreviousChapterId = at > 0 ? neighbours[at - 1].Id : null,
                    NextChapterId = at < neighbours.Count - 1 ? neighbours[at + 1].Id : null,
                    PageCount = edition.Format == EditionFormat.Comic ? chapter.PageCount : null,
                };
                if (!locked)
                {
                    var placements = store.Illustrations.Where(i => i.ChapterId == chapter.Id).OrderBy(i => i.OrderIndex).ToList();
                    content.FormattedParagraphs = chapter.Paragraphs;
                    content.Paragraphs = chapter.Paragraphs.Select(ChapterText.PlainText).ToList();
                    content.ContentText = chapter.Paragraphs.Count > 0 ? chapter.ContentHtml : null;
                    content.ChapterNote = chapter.ChapterNote;
                    content.IllustrationIds = placements.Select(i => i.Id).ToList();
                    content.IllustrationPlacements = placements
                        .Select(i => new ChapterIllustrationPlacementVm { Id = i.Id, AfterParagraphCount = i.AfterParagraphCount }).ToList();
                }
                return Reply.Ok(content);
            }
        });

        catalog.MapGet("GetChapterIllustrationImage/{illustrationId:long}", (long illustrationId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var illustration = store.Illustrations.FirstOrDefault(i => i.Id == illustrationId);
                if (illustration is null || store.FindPublishedChapter(illustration.ChapterId) is not (var chapter, _, _))
                    return Results.NotFound();
                if (store.IsLocked(chapter, caller.UserId))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                return illustration.Bytes is { } bytes
                    ? Results.Bytes(bytes, illustration.MimeType)
                    : Results.Bytes(PlaceholderMedia.Png(480, 300, illustration.Id), PlaceholderMedia.PngMimeType);
            }
        });

        catalog.MapGet("GetChapterReferencePopups/{chapterId:long}", (long chapterId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(chapterId) is not (var chapter, _, _))
                    return Reply.Fail(ChapterNotFound, StatusCodes.Status404NotFound);
                if (store.IsLocked(chapter, caller.UserId))
                    return Reply.Fail("Unlock this chapter to see its notes.", StatusCodes.Status403Forbidden);
                return Reply.Ok(store.ReferencePopups.Where(p => p.ChapterId == chapterId).OrderBy(p => p.ParagraphIndex).ThenBy(p => p.Id)
                    .Select(p => new ReferencePopupVm { Id = p.Id, Type = p.Type.ToString(), ParagraphIndex = p.ParagraphIndex, BodyText = p.BodyText })
                    .ToList());
            }
        });

        catalog.MapPost("UpdateReadingProgress", (UpdateReadingProgressViewModel body, Caller caller, StubStore store) =>
        {
            if (body.ScrollProgressFraction is < 0 or > 1 || body.LastReadPageIndex < 0 || body.LastReadPageCount < 0)
                return Reply.Fail("Reading progress is out of range.");
            lock (store.Gate)
            {
                if (store.FindPublishedChapter(body.ChapterId) is null)
                    return Reply.Fail(ChapterNotFound, StatusCodes.Status404NotFound);
                var progress = store.ReadingProgress.FirstOrDefault(p => p.UserId == caller.UserId && p.ChapterId == body.ChapterId);
                if (progress is null)
                    store.ReadingProgress.Add(progress = new StubReadingProgress { UserId = caller.UserId, ChapterId = body.ChapterId });
                progress.ScrollProgressFraction = body.ScrollProgressFraction;
                progress.LastReadPageIndex = body.LastReadPageIndex;
                progress.LastReadPageCount = body.LastReadPageCount;
                progress.LastTouchedAtUtc = DateTime.UtcNow;
            }
            return Reply.Ok(new StringPayload { data = body.ChapterId.ToString() }, "Reading progress saved");
        });

        var locks = routes.MapGroup("api/ContentLock");

        locks.MapPost("SetContentLock", (SetContentLockViewModel body, Caller caller, StubStore store) =>
        {
            if (string.IsNullOrWhiteSpace(body.Password))
                return Reply.Fail("Enter a password.");
            lock (store.Gate)
            {
                if (TargetError(store, body.EditionId, body.ChapterId) is { } error)
                    return error;
                var existing = FindLock(store, caller.UserId, body.EditionId, body.ChapterId);
                var now = DateTime.UtcNow;
                if (existing is null)
                    store.ContentLocks.Add(existing = new StubContentLock
                    {
                        UserId = caller.UserId, EditionId = body.EditionId, ChapterId = body.ChapterId, CreatedAt = now,
                    });
                existing.SetPassword(body.Password);
                existing.UpdatedAt = now;
            }
            return Reply.Ok(new StringPayload { data = "locked" }, "Lock saved");
        });

        locks.MapPost("RemoveContentLock", (RemoveContentLockViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (TargetError(store, body.EditionId, body.ChapterId) is { } error)
                    return error;
                var existing = FindLock(store, caller.UserId, body.EditionId, body.ChapterId);
                if (existing is null)
                    return Reply.Fail("There is no lock to remove.", StatusCodes.Status404NotFound);
                store.ContentLocks.Remove(existing);
            }
            return Reply.Ok(new StringPayload { data = "unlocked" }, "Lock removed");
        });

        locks.MapPost("VerifyContentLock", (VerifyContentLockViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var chapter = store.Chapters.FirstOrDefault(c => c.Id == body.ChapterId);
                if (chapter is null)
                    return Reply.Fail(ChapterNotFound, StatusCodes.Status404NotFound);
                var passes = store.ContentLocks.Any(l => l.UserId == caller.UserId
                                                        && (l.ChapterId == chapter.Id || (l.ChapterId == null && l.EditionId == chapter.EditionId))
                                                        && l.Matches(body.Password ?? string.Empty));
                return passes
                    ? Reply.Ok(new StringPayload { data = "verified" }, "Password accepted")
                    : Reply.Fail("Incorrect password.");
            }
        });

        locks.MapGet("GetMyContentLocks", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var mine = store.ContentLocks.Where(l => l.UserId == caller.UserId).ToList();
                return Reply.Ok(new ContentLocksVm
                {
                    LockedEditionIds = mine.Where(l => l.ChapterId == null && l.EditionId != null).Select(l => l.EditionId!.Value).Distinct().ToList(),
                    LockedChapterIds = mine.Where(l => l.ChapterId != null).Select(l => l.ChapterId!.Value).Distinct().ToList(),
                });
            }
        });
    }

    /// <summary>A lock names one edition or one chapter (of that edition when both are given) that exists.</summary>
    private static IResult? TargetError(StubStore store, long? editionId, long? chapterId)
    {
        if (editionId is null && chapterId is null)
            return Reply.Fail("Choose an edition or a chapter to lock.");
        var chapter = chapterId is null ? null : store.Chapters.FirstOrDefault(c => c.Id == chapterId);
        if (chapterId is not null && chapter is null)
            return Reply.Fail(ChapterNotFound, StatusCodes.Status404NotFound);
        if (editionId is not null && store.Editions.All(e => e.Id != editionId))
            return Reply.Fail("This edition does not exist.", StatusCodes.Status404NotFound);
        if (chapter is not null && editionId is not null && chapter.EditionId != editionId)
            return Reply.Fail("That chapter is not in this edition.");
        return null;
    }

    /// <summary>The caller's lock on exactly this target: a chapter lock when a chapter is named, else the edition's.</summary>
    private static StubContentLock? FindLock(StubStore store, long userId, long? editionId, long? chapterId)
        => store.ContentLocks.FirstOrDefault(l => l.UserId == userId
                                                  && (chapterId is not null ? l.ChapterId == chapterId : l.ChapterId == null && l.EditionId == editionId));
}

/*
 * Stands in for the backend's author endpoints under api/ContentAuthoring,
 * each limited to the titles the caller owns (another author's title or chapter answers "01" 404):
 * - GET GetMyTitles: the caller's titles, published or not, as TitleSummaryVm;
 * - GET GetTitleDetail/{titleId}: the title with every edition and chapter, unpublished ones included;
 * - GET GetChapterDetail/{chapterId}: the chapter with its text as HTML (contentText) and note;
 * - POST UpdateChapter {chapterId, index?, title?, contentText?, priceOverride?, chapterNote}: a null
 *   index, title, text or price keeps the stored one; the text (HTML) replaces the chapter's formatted
 *   paragraphs, so readers' GetChapterContent shows the edit. A text chapter left with no text is
 *   refused. An edit of a chapter readers can see tells the edition's owners and the title's
 *   wishlisters, the author aside, that it is out (NewChapterPublished, StubStore.AddNotification).
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class AuthorEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var authoring = routes.MapGroup("api/ContentAuthoring");

        authoring.MapGet("GetMyTitles", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(store.Titles.Where(t => t.AuthorUserId == caller.UserId)
                    .OrderByDescending(t => t.CreatedAt)
                    .Select(store.TitleSummary).ToList());
        });

        authoring.MapGet("GetTitleDetail/{titleId:long}", (long titleId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var title = store.Titles.FirstOrDefault(t => t.Id == titleId && t.AuthorUserId == caller.UserId);
                return title is null ? NotYours("title") : Reply.Ok(Details(store, title));
            }
        });

        authoring.MapGet("GetChapterDetail/{chapterId:long}", (long chapterId, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (OwnChapter(store, chapterId, caller) is not { } own)
                    return NotYours("chapter");
                var (chapter, edition, _) = own;
                return Reply.Ok(new ChapterDetailVm
                {
                    Id = chapter.Id, EditionId = edition.Id, EditionFormat = edition.Format.ToString(), EditionGroup = edition.Group.ToString(),
                    Index = chapter.Index, Title = chapter.Title, ContentText = chapter.ContentHtml, PriceOverride = chapter.PriceOverride,
                    ChapterNote = chapter.ChapterNote, IsFree = chapter.IsFree, IsPublished = chapter.IsPublished, ScanStatus = chapter.ScanStatus,
                    Pages = chapter.Pages.Select(p => new ComicPageVm { PageIndex = p.PageIndex, ScanStatus = chapter.ScanStatus }).ToList(),
                    HasAudio = edition.Format == EditionFormat.Audiobook,
                    Illustrations = store.Illustrations.Where(i => i.ChapterId == chapter.Id).OrderBy(i => i.OrderIndex)
                        .Select(i => new ChapterIllustrationVm { Id = i.Id, OrderIndex = i.OrderIndex, ScanStatus = chapter.ScanStatus }).ToList(),
                });
            }
        });

        authoring.MapPost("UpdateChapter", (UpdateChapterViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (OwnChapter(store, body.ChapterId, caller) is not { } own)
                    return NotYours("chapter");
                var (chapter, edition, title) = own;
                var paragraphs = body.ContentText is null ? chapter.Paragraphs : ChapterText.Parse(body.ContentText);
                if (edition.Type == BookType.Text && paragraphs.Count == 0)
                    return Reply.Fail("A text chapter needs some text");
                if (body.Index is { } index && store.Chapters.Any(c => c.EditionId == edition.Id && c.Id != chapter.Id && c.Index == index))
                    return Reply.Fail($"Chapter {index} already exists in this edition");

                chapter.Paragraphs = paragraphs;
                chapter.Index = body.Index ?? chapter.Index;
                chapter.Title = body.Title ?? chapter.Title;
                chapter.PriceOverride = body.PriceOverride is { } price ? (int)price : chapter.PriceOverride;
                chapter.ChapterNote = body.ChapterNote;

                if (store.FindPublishedChapter(chapter.Id) is not null && !edition.IsHidden)
                    foreach (var reader in store.Entitlements.Where(e => e.EditionId == edition.Id).Select(e => e.UserId)
                                 .Concat(store.WishlistItems.Where(w => w.TitleId == title.Id).Select(w => w.UserId))
                                 .Distinct().Where(u => u != caller.UserId))
                        store.AddNotification(reader, NotificationType.NewChapterPublished, chapter.Id, $"New in {title.Name}: chapter {chapter.Index}, {chapter.Title}");

                return Reply.Ok(new StringPayload { data = chapter.Id.ToString() }, "Chapter saved");
            }
        });
    }

    private static IResult NotYours(string what) => Reply.Fail($"No such {what} among your titles", StatusCodes.Status404NotFound);

    /// <summary>The chapter with its edition and title when the title is the caller's.</summary>
    private static (StubChapter Chapter, StubEdition Edition, StubTitle Title)? OwnChapter(StubStore store, long chapterId, Caller caller)
    {
        var chapter = store.Chapters.FirstOrDefault(c => c.Id == chapterId);
        var edition = store.Editions.FirstOrDefault(e => e.Id == chapter?.EditionId);
        var title = store.Titles.FirstOrDefault(t => t.Id == edition?.TitleId && t.AuthorUserId == caller.UserId);
        return title is null ? null : (chapter!, edition!, title);
    }

    private static TitleDetailsVm Details(StubStore store, StubTitle title)
    {
        var details = store.FillTitleSummary(new TitleDetailsVm(), title);
        var author = store.FindUser(title.AuthorUserId);
        details.AuthorUserId = title.AuthorUserId;
        details.AuthorName = author?.DisplayName ?? string.Empty;
        details.AuthorUsername = author?.UserName;
        details.IsAuthorVerified = author?.IsKycVerified ?? false;
        (details.PublisherId, details.PublisherName, details.PublisherSlug) = (title.PublisherId, title.PublisherName, title.PublisherSlug);
        details.CreditedAuthorName = title.CreditedAuthorName;
        details.PrimaryGenreId = title.PrimaryGenreId;
        details.CustomGenreId = title.CustomGenreId;
        details.CustomGenreName = store.FindGenre(title.CustomGenreId)?.Name;
        details.IsSponsoredByAuthor = title.IsSponsoredByAuthor;
        details.DescriptionFormatted = ChapterText.Parse($"<p>{System.Net.WebUtility.HtmlEncode(title.Description)}</p>");
        details.Editions = store.Editions.Where(e => e.TitleId == title.Id).OrderBy(e => e.Id).Select(e => new EditionSummaryVm
        {
            Id = e.Id, Format = e.Format.ToString(), Group = e.Group.ToString(), Type = e.Type.ToString(), ContentLanguage = e.ContentLanguage,
            MaturityRating = e.MaturityRating, AiTag = e.AiTag ?? string.Empty, VersionLabel = e.VersionLabel, Price = e.Price,
            UniformChapterPrice = e.UniformChapterPrice, IsPublished = e.IsPublished, IsHidden = e.IsHidden,
            RecommendedFont = e.RecommendedFont, HasCoverImage = true,
            Chapters = store.Chapters.Where(c => c.EditionId == e.Id).OrderBy(c => c.Index).Select(c => new ChapterSummaryVm
            {
                Id = c.Id, Index = c.Index, Title = c.Title, IsFree = c.IsFree, IsPublished = c.IsPublished, ScanStatus = c.ScanStatus,
            }).ToList(),
        }).ToList();
        return details;
    }
}

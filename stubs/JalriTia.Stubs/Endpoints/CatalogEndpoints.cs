/*
 * Stands in for the backend's catalogue endpoints under api/Catalog.
 * The bearer is optional except for GetMyEntitlements.
 * - GET ListGenres: every genre with its computed readsCount (Popular activity of its titles, all time);
 * - GET ListTitles?page&pageSize[&genreId][&searchText][&sortBy][&authorUserId][&publisherId]:
 *   published titles; genreId matches the primary or custom genre; searchText matches name,
 *   description and author case-insensitively; sortBy=Rating orders by rating, otherwise newest first;
 * - GET GetTitleDetails/{slug}: the published title with its visible editions and published chapters,
 *   locks as the caller (anonymous: every paid chapter locked); records a title view;
 * - GET GetAuthorProfile/{username}: an author's public profile;
 * - GET GetMyEntitlements: one row per (title, edition) the caller owns whole or in part;
 * - GET GetTitleCoverImage/{titleId}: the cover bytes (a placeholder when the title has none), 404 for
 *   an unknown or unpublished title.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Stubs;

public class CatalogEndpoints : IEndpointGroup
{
    private const int MaxPageSize = 100;

    public void Map(IEndpointRouteBuilder routes)
    {
        var catalog = routes.MapGroup("api/Catalog");

        catalog.MapGet("ListGenres", (StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(store.Genres.Select(g => GenreVm(store, g, DateTime.MinValue, DateTime.UtcNow)).ToList());
        });

        catalog.MapGet("ListTitles", (int page, int pageSize, long? genreId, string? searchText, string? sortBy, long? authorUserId, long? publisherId, StubStore store) =>
        {
            if (page < 1 || pageSize < 1 || pageSize > MaxPageSize)
                return Reply.Fail($"page must be 1 or more and pageSize between 1 and {MaxPageSize}");
            if (sortBy is not (null or "" or "Newest" or "Rating"))
                return Reply.Fail($"Unknown sort order \"{sortBy}\"");

            lock (store.Gate)
            {
                var search = searchText?.Trim();
                var titles = store.Titles.Where(t => t.IsPublished
                    && (genreId == null || t.PrimaryGenreId == genreId || t.CustomGenreId == genreId)
                    && (authorUserId == null || t.AuthorUserId == authorUserId)
                    && (publisherId == null || t.PublisherId == publisherId)
                    && (string.IsNullOrEmpty(search) || Matches(store, t, search)));
                var newestFirst = titles.OrderByDescending(t => t.CreatedAt);
                var ordered = sortBy == "Rating" ? titles.OrderByDescending(t => store.RatingAvg(t.Id)).ThenByDescending(t => t.CreatedAt) : newestFirst;
                var all = ordered.ToList();
                var totalPages = (all.Count + pageSize - 1) / pageSize;
                return Reply.Ok(new PagedResult<TitleSummaryVm>
                {
                    Items = all.Skip((page - 1) * pageSize).Take(pageSize).Select(store.TitleSummary).ToList(),
                    Page = page,
                    PageSize = pageSize,
                    TotalCount = all.Count,
                    TotalPages = totalPages,
                    HasNext = page < totalPages,
                });
            }
        });

        catalog.MapGet("GetTitleDetails/{slug}", (string slug, Caller? caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var title = store.Titles.FirstOrDefault(t => t.IsPublished && string.Equals(t.Slug, slug, StringComparison.OrdinalIgnoreCase));
                if (title is null)
                    return Reply.Fail("This title does not exist or is not published", StatusCodes.Status404NotFound);

                store.TitleViews.Add(new StubTitleView { TitleId = title.Id, UserId = caller?.UserId, At = DateTime.UtcNow });
                return Reply.Ok(TitleDetails(store, title, caller?.UserId));
            }
        });

        catalog.MapGet("GetAuthorProfile/{username}", (string username, StubStore store) =>
        {
            lock (store.Gate)
            {
                var author = store.Users.FirstOrDefault(u => !u.IsDeleted && u.Roles.Contains("Author")
                                                             && string.Equals(u.UserName, username, StringComparison.OrdinalIgnoreCase));
                if (author is null)
                    return Reply.Fail("No author goes by that name", StatusCodes.Status404NotFound);
                return Reply.Ok(new AuthorPublicProfileVm
                {
                    UserId = author.Id,
                    Username = author.UserName,
                    DisplayName = author.DisplayName,
                    Bio = author.Bio,
                    HasAvatar = author.AvatarBytes != null,
                    WebsiteUrl = author.WebsiteUrl,
                    TwitterUrl = author.TwitterUrl,
                    LinkedInUrl = author.LinkedInUrl,
                    IsKycVerified = author.IsKycVerified,
                    PublishedTitleCount = store.Titles.Count(t => t.AuthorUserId == author.Id && t.IsPublished),
                    JoinedAtUtc = author.JoinedAt,
                });
            }
        });

        catalog.MapGet("GetMyEntitlements", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var entries = store.Entitlements.Where(e => e.UserId == caller.UserId).GroupBy(e => e.EditionId)
                    .Select(owned => (Owned: owned.ToList(), Edition: store.Editions.FirstOrDefault(e => e.Id == owned.Key)))
                    .Where(x => x.Edition != null)
                    .Select(x =>
                    {
                        var edition = x.Edition!;
                        var title = store.Titles.First(t => t.Id == edition.TitleId);
                        var ownsWholeEdition = x.Owned.Any(e => e.ChapterId == null);
                        return new MyLibraryEntryVm
                        {
                            TitleId = title.Id,
                            TitleSlug = title.Slug,
                            TitleName = title.Name,
                            PrimaryGenreId = title.PrimaryGenreId,
                            GenreName = store.FindGenre(title.PrimaryGenreId)?.Name ?? string.Empty,
                            HasCoverImage = title.IsPublished,
                            EditionId = edition.Id,
                            Format = edition.Format.ToString(),
                            ContentLanguage = edition.ContentLanguage,
                            OwnsWholeEdition = ownsWholeEdition,
                            UnlockedChapterCount = ownsWholeEdition
                                ? store.Chapters.Count(c => c.EditionId == edition.Id && c.IsPublished)
                                : x.Owned.Select(e => e.ChapterId).Distinct().Count(),
                            FirstAcquiredAt = x.Owned.Min(e => e.AcquiredAt),
                        };
                    })
                    .OrderByDescending(e => e.FirstAcquiredAt)
                    .ToList();
                return Reply.Ok(entries);
            }
        });

        catalog.MapGet("GetTitleCoverImage/{titleId:long}", (long titleId, StubStore store) =>
        {
            lock (store.Gate)
            {
                var title = store.Titles.FirstOrDefault(t => t.Id == titleId && t.IsPublished);
                if (title is null)
                    return Results.NotFound();
                return title.CoverBytes is { } bytes
                    ? Results.File(bytes, title.CoverMimeType ?? PlaceholderMedia.PngMimeType)
                    : Results.File(PlaceholderMedia.Png(240, 360, title.Id), PlaceholderMedia.PngMimeType);
            }
        });
    }

    /// <summary>A genre with its reads (Popular activity of the titles filed under it) in [since, until).</summary>
    public static GenreVm GenreVm(StubStore store, StubGenre genre, DateTime since, DateTime until) => new()
    {
        Id = genre.Id,
        Name = genre.Name,
        Tier = genre.Tier.ToString(),
        ParentAdminCoreId = genre.ParentAdminCoreId,
        ReadsCount = GenreReads(store, genre.Id, since, until),
    };

    public static int GenreReads(StubStore store, long genreId, DateTime since, DateTime until)
        => store.Titles.Where(t => t.IsPublished && (t.PrimaryGenreId == genreId || t.CustomGenreId == genreId))
            .Sum(t => store.Activity(t.Id, "Popular", since, until));

    private static bool Matches(StubStore store, StubTitle title, string search)
    {
        var author = store.FindUser(title.AuthorUserId);
        return new[] { title.Name, title.Description, title.CreditedAuthorName, author?.DisplayName, author?.UserName }
            .Any(text => text?.Contains(search, StringComparison.OrdinalIgnoreCase) == true);
    }

    private static TitleDetailsVm TitleDetails(StubStore store, StubTitle title, long? userId)
    {
        var author = store.Users.First(u => u.Id == title.AuthorUserId);
        var ratingAvg = store.RatingAvg(title.Id);
        var details = store.FillTitleSummary(new TitleDetailsVm(), title);
        details.AuthorUserId = author.Id;
        details.AuthorName = author.DisplayName;
        details.AuthorUsername = author.UserName;
        details.IsAuthorVerified = author.IsKycVerified;
        details.PublisherId = title.PublisherId;
        details.PublisherName = title.PublisherName;
        details.PublisherSlug = title.PublisherSlug;
        details.CreditedAuthorName = title.CreditedAuthorName;
        details.PrimaryGenreId = title.PrimaryGenreId;
        details.CustomGenreId = title.CustomGenreId;
        details.CustomGenreName = store.FindGenre(title.CustomGenreId)?.Name;
        details.IsSponsoredByAuthor = title.IsSponsoredByAuthor;
        details.DescriptionFormatted = ChapterText.Parse($"<p>{System.Net.WebUtility.HtmlEncode(title.Description)}</p>");
        details.Editions = store.VisibleEditions(title.Id).Select(edition => new EditionSummaryVm
        {
            Id = edition.Id,
            Format = edition.Format.ToString(),
            Group = edition.Group.ToString(),
            Type = edition.Type.ToString(),
            ContentLanguage = edition.ContentLanguage,
            MaturityRating = edition.MaturityRating,
            AiTag = edition.AiTag ?? string.Empty,
            VersionLabel = edition.VersionLabel,
            Price = edition.Price,
            UniformChapterPrice = edition.UniformChapterPrice,
            RatingAvg = ratingAvg,
            IsPublished = edition.IsPublished,
            IsHidden = edition.IsHidden,
            RecommendedFont = edition.RecommendedFont,
            HasCoverImage = true,
            Chapters = store.Chapters.Where(c => c.EditionId == edition.Id && c.IsPublished).OrderBy(c => c.Index).Select(chapter =>
            {
                var isLocked = store.IsLocked(chapter, userId);
                return new ChapterSummaryVm
                {
                    Id = chapter.Id,
                    Index = chapter.Index,
                    Title = chapter.Title,
                    IsFree = chapter.IsFree,
                    IsLocked = isLocked,
                    PriceToUnlock = isLocked ? chapter.PriceOverride ?? edition.UniformChapterPrice : null,
                    IsPublished = chapter.IsPublished,
                    ScanStatus = chapter.ScanStatus,
                };
            }).ToList(),
        }).ToList();
        return details;
    }
}

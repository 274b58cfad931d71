/*
 * Stands in for the backend's discovery endpoints under api/Discovery; the bearer is optional and changes nothing.
 * Activity per title comes from
 * StubStore.Activity (Data/StubStore.Catalog.cs).
 * - GET GetDiscoveryTitles?metric&windowDays&take: published titles with activity under the metric
 *   (Popular, Views, Comments) in the trailing windowDays (0 = all time), most first; OldClassics gives
 *   titles published over a year ago, best rated first;
 * - GET GetDiscoveryAuthors?metric&windowDays&take: authors by the metric summed over their published
 *   titles: activityCount, titleCount (published titles), isVerified (KYC);
 * - GET GetGrowingGenres?take: genres whose reads (Popular activity) in the last 30 days exceed those
 *   of the 30 days before, the largest growth first; readsCount is the all-time reads.
 */
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Stubs;

public class DiscoveryEndpoints : IEndpointGroup
{
    private static readonly string[] ActivityMetrics = ["Popular", "Views", "Comments"];
    private static readonly TimeSpan ClassicAge = TimeSpan.FromDays(365);
    private static readonly TimeSpan GrowthWindow = TimeSpan.FromDays(30);
    private const int MaxTake = 50;

    public void Map(IEndpointRouteBuilder routes)
    {
        var discovery = routes.MapGroup("api/Discovery");

        discovery.MapGet("GetDiscoveryTitles", (string metric, int windowDays, int take, StubStore store) =>
        {
            if (Refusal(metric, windowDays, take, allowClassics: true) is { } refusal)
                return refusal;

            var now = DateTime.UtcNow;
            lock (store.Gate)
            {
                var published = store.Titles.Where(t => t.IsPublished);
                var titles = metric == "OldClassics"
                    ? published.Where(t => t.CreatedAt <= now - ClassicAge)
                        .OrderByDescending(t => store.RatingAvg(t.Id)).ThenBy(t => t.CreatedAt).ToList()
                    : published.Select(t => (Title: t, Activity: store.Activity(t.Id, metric, Since(now, windowDays), now)))
                        .Where(x => x.Activity > 0)
                        .OrderByDescending(x => x.Activity).ThenByDescending(x => x.Title.CreatedAt)
                        .Select(x => x.Title).ToList();
                return Reply.Ok(titles.Take(take).Select(store.TitleSummary).ToList());
            }
        });

        discovery.MapGet("GetDiscoveryAuthors", (string metric, int windowDays, int take, StubStore store) =>
        {
            if (Refusal(metric, windowDays, take, allowClassics: false) is { } refusal)
                return refusal;

            var now = DateTime.UtcNow;
            lock (store.Gate)
            {
                var authors = store.Titles.Where(t => t.IsPublished).GroupBy(t => t.AuthorUserId)
                    .Select(titles => (Author: store.FindUser(titles.Key), Titles: titles.ToList(),
                        Activity: titles.Sum(t => store.Activity(t.Id, metric, Since(now, windowDays), now))))
                    .Where(x => x.Author != null && x.Activity > 0)
                    .OrderByDescending(x => x.Activity).ThenBy(x => x.Author!.DisplayName)
                    .Take(take)
                    .Select(x => new AuthorSummaryVm
                    {
                        AuthorUserId = x.Author!.Id,
                        AuthorName = x.Author.DisplayName,
                        IsVerified = x.Author.IsKycVerified,
                        TitleCount = x.Titles.Count,
                        ActivityCount = x.Activity,
                    })
                    .ToList();
                return Reply.Ok(authors);
            }
        });

        discovery.MapGet("GetGrowingGenres", (int take, StubStore store) =>
        {
            if (take < 1 || take > MaxTake)
                return Reply.Fail($"take must be between 1 and {MaxTake}");

            var now = DateTime.UtcNow;
            lock (store.Gate)
            {
                var genres = store.Genres
                    .Select(g => (Genre: g, Growth: CatalogEndpoints.GenreReads(store, g.Id, now - GrowthWindow, now)
                                                    - CatalogEndpoints.GenreReads(store, g.Id, now - 2 * GrowthWindow, now - GrowthWindow)))
                    .Where(x => x.Growth > 0)
                    .OrderByDescending(x => x.Growth).ThenBy(x => x.Genre.Name)
                    .Take(take)
                    .Select(x => CatalogEndpoints.GenreVm(store, x.Genre, DateTime.MinValue, now))
                    .ToList();
                return Reply.Ok(genres);
            }
        });
    }

    private static DateTime Since(DateTime now, int windowDays) => windowDays == 0 ? DateTime.MinValue : now.AddDays(-windowDays);

    private static IResult? Refusal(string metric, int windowDays, int take, bool allowClassics)
    {
        if (!ActivityMetrics.Contains(metric) && !(allowClassics && metric == "OldClassics"))
            return Reply.Fail($"Unknown discovery metric \"{metric}\"");
        if (windowDays < 0)
            return Reply.Fail("windowDays cannot be negative");
        if (take < 1 || take > MaxTake)
            return Reply.Fail($"take must be between 1 and {MaxTake}");
        return null;
    }
}

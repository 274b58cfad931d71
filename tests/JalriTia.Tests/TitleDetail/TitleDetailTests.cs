/*
 * Tests the title detail view model and the author view model against the stub server. The covered
 * parts are loading and grouping, chapter locks, resuming reading, the wishlist, reviews, sharing
 * and the author page. Each test opens its own TitlePage with fresh stubs and library, so no state
 * carries over. Results are read from view model properties, the stub store under its Gate lock,
 * the stub API or the recording platform services.
 */
using Xunit;
using JalriTia.Domain.Dtos.ContentDtos;
using static JalriTia.Tests.TitleDetail.TitlePage;

namespace JalriTia.Tests.TitleDetail;

/// <summary>The title page and the author page against the stand-ins.</summary>
public class TitleDetailTests
{
    [Fact]
    public async Task OpeningATitleGroupsItsEditionsAndListsItsChaptersAndReviews()
    {
        await using var page = await OpenAsync("the-salt-road");
        var vm = page.ViewModel;

        Assert.Equal(("The Salt Road", "tunde_writes", 4.5m), (vm.TitleDetails!.Name, vm.TitleDetails.AuthorUsername, vm.TitleDetails.RatingAvg));
        // This title has two serialized editions and no standalone ones.
        Assert.Equal([101L, 102L], vm.SerializedEditions.Select(e => e.Id));
        Assert.Empty(vm.StandaloneEditions);
        Assert.Equal((2, 2), (vm.ReviewsTotalCount, vm.Reviews.Count));
        Assert.True(vm.IsWishlisted is false && vm.HasReviews);

        vm.OpenEditionChaptersCommand.Execute(vm.SerializedEditions[0]);

        Assert.True(vm.IsEditionChapterSheetOpen);
        var chapters = vm.EditionChapterSheetChapters;
        Assert.Equal([1, 2, 3, 4], chapters.Select(c => c.Index));
        // The first two chapters are open with no price. Chapters 3 and 4 are locked, at prices of
        // 20 and 30.
        Assert.Equal([false, false, true, true], chapters.Select(c => c.IsLocked));
        Assert.Equal([null, null, 20m, 30m], chapters.Select(c => c.PriceToUnlock));
    }

    [Fact]
    public async Task AnUnknownTitleShowsTheServersMessage()
    {
        await using var page = await OpenAsync("no-such-book");

        Assert.Null(page.ViewModel.TitleDetails);
        Assert.Equal("This title does not exist or is not published", page.ViewModel.ErrorMessage);
    }

    [Fact]
    public async Task StartReadingResumesAtTheNewestProgressOfTheEdition()
    {
        // Chapter 1043 has the latest time, yet reading resumes at 1003, the newer of the two
        // progress entries in edition 101. So progress outside that edition is ignored.
        await using var page = await OpenAsync("the-salt-road", progress: [(1001, "2025-03-03T21:00:00Z"), (1003, "2025-03-04T20:30:00Z"), (1043, "2025-03-05T08:00:00Z")]);

        await page.ViewModel.StartReadingCommand.ExecuteAsync(null);

        var (route, query) = Assert.Single(page.Navigation.Visits);
        Assert.Equal("reader", route);
        // The casts unbox each query value. A value stored under a different type makes the cast
        // throw instead of comparing unequal.
        Assert.Equal((1003L, 101L, 3, "Serialized"), ((long)query!["chapterId"], (long)query["editionId"], (int)query["chapterIndex"], (string)query["editionFormat"]));
    }

    [Fact]
    public async Task StartReadingAStandaloneEditionNotOwnedOffersToBuyItInstead()
    {
        await using var page = await OpenAsync("second-street-bakery");

        // An unowned standalone edition does not navigate. It opens the purchase sheet instead.
        await page.ViewModel.StartReadingCommand.ExecuteAsync(null);

        Assert.Empty(page.Navigation.Visits);
        Assert.True(page.ViewModel.IsPurchaseSheetOpen);
    }

    [Fact]
    public async Task StartReadingAnOwnedStandaloneEditionOpensItsFirstChapter()
    {
        await using var page = await OpenAsync("harmattan-letters");

        await page.ViewModel.StartReadingCommand.ExecuteAsync(null);

        Assert.Equal("reader", Assert.Single(page.Navigation.Visits).Route);
        Assert.False(page.ViewModel.IsPurchaseSheetOpen);
    }

    [Fact]
    public async Task TheWishlistButtonAddsAndRemovesTheTitle()
    {
        await using var page = await OpenAsync("orbit-of-small-things");
        var vm = page.ViewModel;

        await vm.ToggleWishlistCommand.ExecuteAsync(null);
        // Reads the wishlist back from the server with the user's token, so the check covers more
        // than the view model flag.
        var wishlist = (await page.Stubs.Api.GetMyWishlistAsync(page.Device.Auth.CurrentSession!.AccessToken)).Response!;
        Assert.True(vm.IsWishlisted);
        Assert.Equal(["orbit-of-small-things"], wishlist.Select(t => t.Slug));

        await vm.ToggleWishlistCommand.ExecuteAsync(null);

        Assert.False(vm.IsWishlisted);
        // The store is read under Gate. Title 8 is the id this slug has in the seeded store.
        lock (page.Stubs.Server.Store.Gate)
            Assert.DoesNotContain(page.Stubs.Server.Store.WishlistItems, w => w.UserId == page.UserId && w.TitleId == 8);
    }

    [Fact]
    public async Task AReviewIsSavedEditedAndDeletedAndTheAverageFollows()
    {
        await using var page = await OpenAsync("the-salt-road");
        var vm = page.ViewModel;

        await vm.OpenReviewSheetCommand.ExecuteAsync(null);
        Assert.False(vm.HasExistingReview);
        // The rating is passed as a string, the form a command parameter takes.
        vm.SetReviewRatingCommand.Execute("3");
        vm.ReviewTextInput = "Slow start, great chest.";
        await vm.SubmitReviewCommand.ExecuteAsync(null);

        Assert.False(vm.IsReviewSheetOpen);
        // The two seeded reviews average 4.5 (sum 9). Adding a 3 gives 12 / 3 = 4.
        Assert.Equal((4m, 3), (vm.TitleDetails!.RatingAvg, vm.ReviewsTotalCount));
        Assert.Equal("Ngozi Okafor", vm.Reviews[0].ReviewerName);

        await vm.OpenReviewSheetCommand.ExecuteAsync(null);
        // Reopening the sheet fills the inputs from the user's saved review.
        Assert.Equal((true, 3, "Slow start, great chest."), (vm.HasExistingReview, vm.ReviewRatingInput, vm.ReviewTextInput));
        vm.SetReviewRatingCommand.Execute("5");
        await vm.SubmitReviewCommand.ExecuteAsync(null);
        // Editing that review to 5 gives (9 + 5) / 3 = 4.666…, shown as 4.67. The count stays at 3
        // because the review is replaced.
        Assert.Equal((4.67m, 3), (vm.TitleDetails!.RatingAvg, vm.ReviewsTotalCount));

        await vm.OpenReviewSheetCommand.ExecuteAsync(null);
        await vm.DeleteReviewCommand.ExecuteAsync(null);

        // Deleting it brings the count back to the two seeded reviews and the average back to 4.5.
        Assert.Equal((4.5m, 2, false), (vm.TitleDetails!.RatingAvg, vm.ReviewsTotalCount, vm.HasExistingReview));
    }

    [Fact]
    public async Task AReviewWithoutStarsIsNotSent()
    {
        await using var page = await OpenAsync("the-salt-road");
        var vm = page.ViewModel;

        await vm.OpenReviewSheetCommand.ExecuteAsync(null);
        vm.ReviewTextInput = "Forgot the stars";
        await vm.SubmitReviewCommand.ExecuteAsync(null);

        // Without a rating, the sheet stays open with an error, and the store gets no review from
        // this user.
        Assert.True(vm.IsReviewSheetOpen);
        Assert.Equal("Pick a star rating first.", vm.ReviewErrorMessage);
        lock (page.Stubs.Server.Store.Gate)
            Assert.DoesNotContain(page.Stubs.Server.Store.TitleReviews, r => r.UserId == page.UserId);
    }

    [Fact]
    public async Task SharingHandsTheTitlesPublicLinkToTheShareService()
    {
        await using var page = await OpenAsync("kano-nights");

        await page.ViewModel.ShareCommand.ExecuteAsync(null);

        // The share service receives the title's public URL and its name.
        Assert.Equal(("https://jalritia.example/titles/kano-nights", "Kano Nights"), Assert.Single(page.Share.Shared));
        Assert.True(page.ViewModel.LinkShared);
    }

    [Fact]
    public async Task TheAuthorPageShowsTheProfileTheirPublishedTitlesAndOpensTheirLinks()
    {
        await using var page = await OpenAsync("harmattan-letters");
        // The author route and its query are handed to a fresh AuthorViewModel through
        // ApplyQueryAttributes, the way a navigation target receives them.
        await page.ViewModel.OpenAuthorProfileCommand.ExecuteAsync(null);
        var (route, query) = Assert.Single(page.Navigation.Visits);
        var author = page.AuthorPage();

        author.ApplyQueryAttributes(query!);
        // Loading runs in the background, so the test polls until the titles are in.
        await Until(() => author.HasTitles);

        Assert.Equal(("author", "Tunde Bakare", 4, true), (route, author.Author!.DisplayName, author.Author.PublishedTitleCount, author.Author.IsKycVerified));
        Assert.Equal(["small-gods-of-the-kitchen", "lagos-after-rain", "the-salt-road", "harmattan-letters"], author.Titles.Select(t => t.Slug));
        Assert.Null(author.AvatarUrl);
        Assert.True(author.HasAnySocialLink);
        // The social link goes to the recording browser, not to a real one.
        await author.OpenSocialLinkCommand.ExecuteAsync(author.Author.TwitterUrl);
        Assert.Equal(["https://x.example/tundewrites"], page.Browser.Opened);
    }

    [Fact]
    public async Task AnAuthorsAvatarIsServedAtTheAvatarUrl()
    {
        await using var page = await OpenAsync("second-street-bakery");
        var author = page.AuthorPage();

        // The query is built by hand with the username key that the author route uses.
        author.ApplyQueryAttributes(new Dictionary<string, object> { ["username"] = "amaka_ink" });
        await Until(() => author.HasTitles);

        var avatar = await new HttpClient().GetByteArrayAsync(author.AvatarUrl);
        // Checks only the first four bytes of the downloaded avatar.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, avatar[..4]);
    }

    [Fact]
    public async Task AReadersNameHasNoAuthorPage()
    {
        await using var page = await OpenAsync("kano-nights");
        var author = page.AuthorPage();

        // This username belongs to a reader with no published work, so loading ends with an error
        // and no Author.
        author.ApplyQueryAttributes(new Dictionary<string, object> { ["username"] = "chidi_reads" });
        await Until(() => author.ErrorMessage != null);

        Assert.Equal("No author goes by that name", author.ErrorMessage);
        Assert.Null(author.Author);
    }
}

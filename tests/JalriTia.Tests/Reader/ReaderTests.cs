/*
 * Opens chapters of seeded titles in ReaderViewModel through ReaderHarness and checks what the
 * reader shows and sends to the stub API. This covers formatted paragraphs with comment counts and
 * popups, saved progress, locked chapters and coin unlocks, settings, password locks and reviews.
 * Each test starts its own harness, so stubs, wallet and library are fresh. State is set up
 * through the API client with the session's access token, or by writing to the stub store under
 * its Gate. Results are checked on the view model, the stub store, the local library or a second
 * reader.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Stubs;

namespace JalriTia.Tests.Reader;

/// <summary>
/// The text reader, its settings, unlocking one chapter or the rest of the edition,
/// password locks and the review offered at the last chapter, through ReaderViewModel
/// against the stand-ins. One class: the reader keeps its content locks in static, session-wide sets.
/// </summary>
public class ReaderTests
{
    // The Salt Road (title 1), Season 1 (edition 101): chapters 1001 and 1002 free, 1003 at 20 coins, 1004 at 30.
    private static Task<ReaderViewModel> OpenSaltRoadAsync(ReaderHarness harness, long chapterId, int index)
        => harness.OpenAsync(chapterId, 1, 101, index, "the-salt-road");

    /// <summary>
    /// This test covers the whole first-open path of a free chapter and then moving to the next
    /// one.
    /// </summary>
    [Fact]
    public async Task AFreeChapterShowsItsFormattedParagraphsWithCommentBadgesPopupsAndIllustrationAndSavesProgress()
    {
        await using var harness = await ReaderHarness.StartAsync();
        // The comment on paragraph 1 is posted before opening, so the counts must come out as [0,
        // 1, 0, 0, 0].
        await harness.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, ParagraphIndex = 1, Text = "Silver, not promises." },
            harness.Device.Auth.CurrentSession!.AccessToken);

        var reader = await OpenSaltRoadAsync(harness, 1001, 1);

        Assert.Null(reader.ErrorMessage);
        Assert.False(reader.IsLocked);
        Assert.Equal(("The Well at Agadez", (long?)null, (long?)1002), (reader.ChapterTitle, reader.PreviousChapterId, reader.NextChapterId));
        // Index 0 is the heading block, so paragraph indices count every block, not only body
        // paragraphs.
        Assert.Equal(["H2", "Paragraph", "Paragraph", "Paragraph", "Paragraph"], reader.Paragraphs.Select(p => p.BlockType));
        Assert.Contains(reader.Paragraphs[1].Runs, r => r.Bold && r.Text == "silver");
        Assert.Equal([0, 1, 0, 0, 0], reader.Paragraphs.Select(p => p.CommentCount));
        Assert.Equal(["StatBlock"], reader.Paragraphs[1].Popups.Select(p => p.Type));
        Assert.Equal(["AuthorNote"], reader.Paragraphs[3].Popups.Select(p => p.Type));
        // The illustration after paragraph 1 and the server's progress record are polled for
        // rather than asserted at once.
        await ReaderHarness.Until(() => reader.Paragraphs[1].IllustrationsAfter.Count == 1);
        await ReaderHarness.Until(() => { lock (harness.Store.Gate) return harness.Store.ReadingProgress.Any(p => p.ChapterId == 1001 && p.UserId == harness.UserId); });
        Assert.Equal(1001, (await harness.Library.GetAsync(1001))!.ChapterId);

        // The fraction is set just before moving on. The next-chapter command stores it in chapter
        // 1001's library entry, where the poll then finds 0.5.
        reader.ScrollProgressFraction = 0.5;
        await reader.NextChapterCommand.ExecuteAsync(null);
        await ReaderHarness.Until(() => harness.Library.GetAsync(1001).Result!.ScrollProgressFraction == 0.5);

        Assert.Equal(("What the Chest Wanted", (long?)1001, (long?)1003), (reader.ChapterTitle, reader.PreviousChapterId, reader.NextChapterId));
    }

    [Fact]
    public async Task TheHtmlOfEveryFreeChapterNumbersParagraphsAsTheFormattedList()
    {
        await using var harness = await ReaderHarness.StartAsync();
        List<long> free;
        // The list is taken under Gate and copied with ToList, so the loop below runs without
        // holding the lock.
        lock (harness.Store.Gate)
            free = harness.Store.Chapters.Where(c => c.IsFree && c.Paragraphs.Count > 0 && harness.Store.FindPublishedChapter(c.Id) != null).Select(c => c.Id).ToList();

        foreach (var chapterId in free)
        {
            var content = (await harness.Reading.GetChapterAsync(chapterId)).Content!;
            // Paginating ContentText with default settings must give, on the first page, the
            // server's Paragraphs in order, with each ParagraphIndex equal to its position in that
            // list.
            var fallback = new ChapterPaginationService().Paginate(chapterId, "", content.ContentText!, new ReadingSettings())[0].Paragraphs;

            Assert.Equal(content.Paragraphs.Select((text, index) => (index, text)), fallback.Select(p => (p.ParagraphIndex, p.Text)));
        }
    }

    [Fact]
    public async Task ALockedChapterShowsPriceAndBalanceAndWithoutCoinsTheServersRefusal()
    {
        // A fresh account with no coins makes WalletBalance 0 and the unlock fail.
        await using var harness = await ReaderHarness.StartAsync("new_reader");

        var reader = await OpenSaltRoadAsync(harness, 1003, 3);

        // The previous and next ids are known even though no paragraphs were loaded.
        Assert.Equal((true, (decimal?)20, (int?)0), (reader.IsLocked, reader.PriceToUnlock, reader.WalletBalance));
        Assert.Empty(reader.Paragraphs);
        Assert.Equal(("The Toll at Bilma", (long?)1002, (long?)1004), (reader.ChapterTitle, reader.PreviousChapterId, reader.NextChapterId));

        await reader.UnlockCommand.ExecuteAsync(null);

        Assert.Equal(CoinEndpoints.NotEnoughCoins, reader.ErrorMessage);
        Assert.True(reader.IsLocked);
        // Requested by id, the chapter's illustration image stays locked after the refused unlock.
        Assert.True((await harness.Stubs.Api.GetChapterIllustrationImageAsync(5002, harness.Device.Auth.CurrentSession!.AccessToken)).IsLocked);
    }

    [Fact]
    public async Task UnlockingWithCoinsOpensTheChapterAndDebitsItsPriceOnce()
    {
        await using var harness = await ReaderHarness.StartAsync("new_reader");
        // 50 coins against chapter 1004's price of 30 leaves 20 after one unlock.
        harness.GiveCoins(50);
        var reader = await OpenSaltRoadAsync(harness, 1004, 4);

        await reader.UnlockCommand.ExecuteAsync(null);

        Assert.Null(reader.ErrorMessage);
        Assert.False(reader.IsLocked);
        Assert.NotEmpty(reader.Paragraphs);
        Assert.Equal(20, await harness.Wallet.GetBalanceAsync());
        // A second unlock of the same chapter returns 0 as its second value and 20 as its third,
        // the unchanged balance. This shows no second debit is made.
        Assert.Equal((true, 0, 20, (string?)null), await harness.Wallet.UnlockChapterWithCoinsAsync(1004));
    }

    [Fact]
    public async Task UnlockingTheRestOfTheEditionChargesTheTotalOnlyWhenTheBalanceCoversIt()
    {
        await using var harness = await ReaderHarness.StartAsync("new_reader");
        // 49 coins is one short of 20 + 30, the cost of the two remaining locked chapters
        // together. The refusal must leave all 49 in place.
        harness.GiveCoins(49);
        var reader = await OpenSaltRoadAsync(harness, 1003, 3);

        await reader.UnlockRemainingChaptersCommand.ExecuteAsync(null);

        Assert.Equal(CoinEndpoints.NotEnoughCoins, reader.ErrorMessage);
        Assert.Equal(49, await harness.Wallet.GetBalanceAsync());

        // One more coin makes exactly 50, so the bulk unlock succeeds and leaves the balance at 0.
        harness.GiveCoins(1);
        await reader.UnlockRemainingChaptersCommand.ExecuteAsync(null);

        Assert.Equal("Unlocked 2 chapters for 50 coins.", reader.BulkActionStatusText);
        Assert.Equal(0, reader.WalletBalance);
        // IsBusy is waited out before the current chapter is expected to be open.
        await ReaderHarness.Until(() => !reader.IsBusy);
        Assert.False(reader.IsLocked);
        Assert.NotEmpty(reader.Paragraphs);
    }

    [Fact]
    public async Task SettingsChangeWithinTheirLimitsAndArePersistedInPreferences()
    {
        await using var harness = await ReaderHarness.StartAsync();
        var reader = harness.NewReader();

        // Ten increases end at font size 32 in the reopened settings.
        for (var i = 0; i < 10; i++)
            reader.IncreaseFontSizeCommand.Execute(null);
        reader.SetThemeCommand.Execute(ReaderTheme.Dark);
        reader.SetFontFamilyCommand.Execute("Merriweather");
        // #12G is not a valid hex colour. The error is shown, and the Dark theme chosen before
        // stays in place.
        reader.CustomTextHexInput = "#12G";
        reader.ApplyCustomTextHexCommand.Execute(null);

        Assert.Equal("Enter a valid HEX color, e.g. #1F1F1F.", reader.ErrorMessage);
        Assert.Equal(ReaderTheme.Dark, reader.Settings.Theme);

        // Choosing a gradient preset switches the theme to Custom and sets the gradient start, end
        // and text colours, as the reopened settings show.
        reader.SelectGradientPresetCommand.Execute(reader.GradientPresets[1]);
        // A new reader built on the same MemoryPreferences reads the saved values, which is how
        // persistence is checked.
        var reopened = harness.NewReader().Settings;

        Assert.Equal((32d, ReaderTheme.Custom, "Merriweather"), (reopened.FontSize, reopened.Theme, reopened.FontFamily));
        Assert.Equal(("#1B2735", "#090A0F", "#E6E6E6", ""), (reopened.CustomGradientStartHex, reopened.CustomGradientEndHex, reopened.CustomTextHex, reopened.CustomBackgroundHex));
    }

    [Fact]
    public async Task APasswordLockIsAskedForBeforeReadingUntilTheRightPasswordAndCanBeRemoved()
    {
        await using var harness = await ReaderHarness.StartAsync();
        // Edition 115 is opened and locked from the manage-lock sheet. Saving marks the lock and
        // closes the sheet.
        var owner = await harness.OpenAsync(1037, 13, 115, 1, "a-quiet-inventory");

        owner.OpenManageLockSheetCommand.Execute(null);
        owner.NewLockPasswordInput = "harmattan";
        await owner.SaveContentLockCommand.ExecuteAsync(null);

        Assert.True(owner.HasContentLock);
        Assert.False(owner.IsManageLockSheetOpen);

        // Another edition locked from elsewhere is asked for on opening.
        var token = harness.Device.Auth.CurrentSession!.AccessToken;
        // Edition 104 is locked through the API directly, outside the reader, with a different
        // password.
        Assert.Equal("00", (await harness.Stubs.Api.SetContentLockAsync(new SetContentLockViewModel { EditionId = 104, Password = "dust" }, token)).ResponseCode);
        var reader = await harness.OpenAsync(1010, 3, 104, 1, "lagos-after-rain");

        Assert.True(reader.IsPasswordLockPromptVisible);
        Assert.Empty(reader.Paragraphs);

        // The other edition's password is refused, because each lock checks only its own password.
        reader.PasswordLockInput = "harmattan";
        await reader.VerifyPasswordLockCommand.ExecuteAsync(null);

        Assert.Equal("Incorrect password.", reader.PasswordLockErrorMessage);
        Assert.True(reader.IsPasswordLockPromptVisible);

        reader.PasswordLockInput = "dust";
        await reader.VerifyPasswordLockCommand.ExecuteAsync(null);

        Assert.False(reader.IsPasswordLockPromptVisible);
        Assert.NotEmpty(reader.Paragraphs);

        // Removing the lock on edition 104 leaves only 115 in the user's lock list.
        await reader.RemoveContentLockCommand.ExecuteAsync(null);

        Assert.False(reader.HasContentLock);
        Assert.Equal([115L], (await harness.Stubs.Api.GetMyContentLocksAsync(token)).Response!.LockedEditionIds);
    }

    [Fact]
    public async Task TheLastChapterOffersAReviewThatNeedsAStarAndIsPrefilledWhenReopened()
    {
        await using var harness = await ReaderHarness.StartAsync();
        // Index 2 is the last chapter of edition 115, which is where CanRateBook is true.
        var reader = await harness.OpenAsync(1038, 13, 115, 2, "a-quiet-inventory");
        Assert.True(reader.CanRateBook);

        await reader.OpenReviewSheetCommand.ExecuteAsync(null);
        // Submitting with no star chosen is refused with a message, and nothing is saved.
        await reader.SubmitReviewCommand.ExecuteAsync(null);

        Assert.Equal("Pick a star rating first.", reader.ReviewErrorMessage);

        // The rating is passed as a string and read back as the integer 4.
        reader.SetReviewRatingCommand.Execute("4");
        reader.ReviewTextInput = "Quiet and exact.";
        await reader.SubmitReviewCommand.ExecuteAsync(null);

        Assert.False(reader.IsReviewSheetOpen);
        lock (harness.Store.Gate)
            Assert.Equal(4m, harness.Store.RatingAvg(13));

        var again = harness.NewReader();
        // Only chapterId and titleId are passed, and that is enough for the review sheet to
        // prefill the saved review.
        again.ApplyQueryAttributes(new Dictionary<string, object> { ["chapterId"] = 1038L, ["titleId"] = 13L });
        await ReaderHarness.Until(() => !again.IsBusy);
        await again.OpenReviewSheetCommand.ExecuteAsync(null);

        Assert.Equal((4, "Quiet and exact."), (again.ReviewRatingInput, again.ReviewTextInput));
    }
}

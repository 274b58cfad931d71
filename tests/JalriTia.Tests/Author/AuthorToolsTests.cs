/*
 * Drives the author-side view models against a running server and its store: the titles list, a
 * title's chapter list and the chapter quick editor. Each page hands the next its parameters
 * through navigation, and the tests replay that by passing the last recorded visit's parameters to
 * ApplyQueryAttributes. Saves are checked by reopening the chapter in a fresh editor or by reading
 * the store directly, and the store's notifications show who was told about an edit. The cases are
 * a draft edit, an edit of a published chapter, another author's chapter and a save with no text.
 */
using Xunit;
using JalriTia.Client.ViewModels;
using JalriTia.Stubs;
using JalriTia.Tests.Reader;

namespace JalriTia.Tests.Author;

/// <summary>The author's titles, a title's chapters and the chapter quick edit against the stand-in.</summary>
public class AuthorToolsTests
{
    /// <summary>
    /// Loads a chapter the way navigation would, by handing the id to ApplyQueryAttributes, then
    /// polls until IsBusy drops because that call returns before the load finishes.
    /// </summary>
    private static async Task<AuthorQuickEditViewModel> OpenEditorAsync(ReaderHarness author, long chapterId)
    {
        var editor = new AuthorQuickEditViewModel(author.Stubs.Api, author.Device.Auth, author.Navigation);
        editor.ApplyQueryAttributes(new Dictionary<string, object> { ["chapterId"] = chapterId });
        await ReaderHarness.Until(() => !editor.IsBusy);
        return editor;
    }

    [Fact]
    public async Task AnAuthorOpensAnUnpublishedTitlesDraftChapterAndEditsIt()
    {
        await using var author = await ReaderHarness.StartAsync("tunde_writes");

        var titles = new AuthorTitlesViewModel(author.Stubs.Api, author.Device.Auth, author.Navigation);
        await titles.InitializeAsync();
        // The signed-in author sees exactly these five titles in this order; index 1 is the title
        // the rest of the test opens.
        Assert.Equal(["small-gods-of-the-kitchen", "iron-orchard", "lagos-after-rain", "the-salt-road", "harmattan-letters"], titles.Titles.Select(t => t.Slug));
        await titles.OpenTitleCommand.ExecuteAsync(titles.Titles[1]);

        var detail = new AuthorTitleDetailViewModel(author.Stubs.Api, author.Device.Auth, author.Navigation);
        // The detail view model is built separately and fed the parameters of the last recorded
        // visit, which are what OpenTitleCommand navigated with.
        detail.ApplyQueryAttributes(author.Navigation.Visits[^1].Parameters!);
        await ReaderHarness.Until(() => !detail.IsBusy);
        Assert.Equal("Iron Orchard", detail.Title);
        // Each row carries a label and a published flag; the second row is the draft that gets
        // opened and edited.
        Assert.Equal([("1. Planting Season", true), ("2. Harvest (draft)", false)], detail.ChapterRows.Select(r => (r.ChapterLabel, r.IsPublished)));
        await detail.OpenChapterCommand.ExecuteAsync(detail.ChapterRows[1]);

        var editor = new AuthorQuickEditViewModel(author.Stubs.Api, author.Device.Auth, author.Navigation);
        editor.ApplyQueryAttributes(author.Navigation.Visits[^1].Parameters!);
        await ReaderHarness.Until(() => !editor.IsBusy);
        Assert.StartsWith("<p>The thing in the north field", editor.ContentHtml);
        editor.ChapterTitle = "Harvest";
        editor.ContentHtml = "<p>The <b>second</b> harvest came up <i>singing</i>.</p><p>Nobody slept.</p>";
        editor.ChapterNote = "Rewritten";
        // Title, HTML body and note are saved together by one SaveCommand.
        await editor.SaveCommand.ExecuteAsync(null);
        Assert.True(editor.SaveSucceeded);

        // A fresh editor reads the chapter back by id, so the assertion checks what the save
        // stored rather than the first editor's own fields.
        var reopened = await OpenEditorAsync(author, 1014);
        Assert.Equal(("Harvest", "<p>The <b>second</b> harvest came up <i>singing</i>.</p><p>Nobody slept.</p>", "Rewritten"),
            (reopened.ChapterTitle, reopened.ContentHtml, reopened.ChapterNote));
        // Editing this draft chapter of an unpublished title sends no notifications.
        Assert.Empty(author.Store.Notifications);
    }

    [Fact]
    public async Task AnEditOfAPublishedChapterReachesItsReadersAndTellsItsOwnersAndWishlisters()
    {
        await using var ngozi = await ReaderHarness.StartAsync("ngozi_reads");
        // Store.Gate guards the store's lists, which the running server also reads and writes;
        // user 7 is made a wishlister of title 2 before the edit.
        lock (ngozi.Store.Gate)
            ngozi.Store.WishlistItems.Add(new StubWishlistItem { UserId = 7, TitleId = 2, CreatedAt = DateTime.UtcNow });
        // The author signs in on a second device against the same server, so the editor below uses
        // the author's session while the reader's harness supplies the API and navigation.
        var tunde = ngozi.Stubs.NewDevice("tunde_writes");
        await tunde.Auth.SignInAsync();
        var editor = new AuthorQuickEditViewModel(ngozi.Stubs.Api, tunde.Auth, ngozi.Navigation);
        editor.ApplyQueryAttributes(new Dictionary<string, object> { ["chapterId"] = 1007L });
        await ReaderHarness.Until(() => !editor.IsBusy);

        editor.ContentHtml = "<p>My dear Kunle, the <b>harmattan</b> is here.</p>";
        await editor.SaveCommand.ExecuteAsync(null);

        // The reader fetches the chapter after the save; the bold tag comes back as a run with
        // Bold set, and the text on either side becomes plain runs.
        var read = await ngozi.Reading.GetChapterAsync(1007);
        var runs = Assert.Single(read.Content!.FormattedParagraphs).Runs;
        Assert.Equal([("My dear Kunle, the ", false), ("harmattan", true), (" is here.", false)], runs.Select(r => (r.Text, r.Bold)));
        // Users 1 and 7 each get one notification for chapter 1007; sorting makes the check
        // independent of the order the server stored them in.
        Assert.Equal([(1L, 1007L), (7L, 1007L)], ngozi.Store.Notifications.Select(n => (n.UserId, n.ChapterId!.Value)).OrderBy(n => n));
    }

    [Fact]
    public async Task AnotherAuthorsChapterCanBeNeitherOpenedNorSaved()
    {
        await using var author = await ReaderHarness.StartAsync("tunde_writes");

        // Opening a chapter the signed-in author does not own leaves the body empty and sets an
        // error instead of loading it.
        var editor = await OpenEditorAsync(author, 1015);
        Assert.Equal("", editor.ContentHtml);
        Assert.NotNull(editor.ErrorMessage);

        editor.ContentHtml = "<p>Mine now.</p>";
        await editor.SaveCommand.ExecuteAsync(null);

        Assert.False(editor.SaveSucceeded);
        Assert.NotNull(editor.ErrorMessage);
        // The stored body still starts with its original heading, so the refused save wrote
        // nothing.
        Assert.StartsWith("<h2>Eight Boats</h2>", author.Store.Chapters.Single(c => c.Id == 1015).ContentHtml);
    }

    [Fact]
    public async Task SavingATextChapterWithNoTextIsRefusedAndKeepsTheOldText()
    {
        await using var author = await ReaderHarness.StartAsync("tunde_writes");
        var editor = await OpenEditorAsync(author, 1013);
        var before = editor.ContentHtml;

        // A paragraph holding only a space counts as no text.
        editor.ContentHtml = "<p> </p>";
        await editor.SaveCommand.ExecuteAsync(null);

        Assert.False(editor.SaveSucceeded);
        Assert.Equal("A text chapter needs some text", editor.ErrorMessage);
        // A fresh editor shows the body unchanged from before the refused save.
        Assert.Equal(before, (await OpenEditorAsync(author, 1013)).ContentHtml);
    }
}

/*
 * Drives CommentsViewModel the way the reader opens it. A reader command records a visit on the
 * harness's RecordingNavigation. The test passes that visit's query to a new CommentsViewModel
 * through ApplyQueryAttributes and waits for IsBusy to clear before acting. Posts, replies, likes
 * and deletes go through the view model to the stub API. Comment counts are checked by opening a
 * fresh reader on the same chapter. Other accounts post straight through the API client with their
 * own access tokens, which sets up who may delete what.
 */
using Xunit;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Tests.Stubs;

namespace JalriTia.Tests.Reader;

/// <summary>Comments reached from the reader's paragraph badge and chapter button, through CommentsViewModel.</summary>
public class CommentsTests
{
    [Fact]
    public async Task AParagraphThreadFromTheReaderTakesAReplyALikeAndADeleteOfOnesOwn()
    {
        await using var harness = await ReaderHarness.StartAsync();
        var reader = await harness.OpenAsync(1001, 1, 101, 1, "the-salt-road");
        // Paragraphs[2] is the third block, so the recorded query must carry paragraphIndex 2 and
        // that paragraph's text, which the next assertion checks.
        await reader.OpenParagraphCommentsCommand.ExecuteAsync(reader.Paragraphs[2]);
        var (route, query) = harness.Navigation.Visits.Single();
        Assert.Equal(("comments", 2, reader.Paragraphs[2].Text), (route, query!["paragraphIndex"], query["passageText"]));

        var comments = harness.NewComments();
        comments.ApplyQueryAttributes(query);
        await ReaderHarness.Until(() => !comments.IsBusy);
        // The padded text shows that posting trims it: the thread's Text later has no leading or
        // trailing spaces.
        comments.NewCommentText = "  Forty camels and a humming chest.  ";
        await comments.PostCommentCommand.ExecuteAsync(null);
        var thread = comments.Threads.Single();
        // After StartReplyCommand the next post becomes a reply. The assertions find it in this
        // thread's Replies, and Threads still holds a single entry.
        comments.StartReplyCommand.Execute(thread);
        comments.NewCommentText = "And three traders.";
        await comments.PostCommentCommand.ExecuteAsync(null);
        await comments.ToggleLikeCommand.ExecuteAsync(thread);

        Assert.Equal(("Forty camels and a humming chest.", "Reader", true, 1, true), (thread.Text, thread.RoleBadge, thread.LikedByMe, thread.LikeCount, thread.CanDelete));
        Assert.Equal(["And three traders."], comments.Threads.Single().Replies.Select(r => r.Text));
        // The count is read from a newly opened reader, so it comes from the server and not from
        // this view model. The reply leaves it at 1.
        Assert.Equal(1, (await harness.NewReaderOnAsync(1001)).Paragraphs[2].CommentCount);

        // The reply is deleted before its parent. After both deletes no thread remains and the
        // paragraph's count is back to 0.
        await comments.DeleteCommentCommand.ExecuteAsync(comments.Threads.Single().Replies[0]);
        await comments.DeleteCommentCommand.ExecuteAsync(thread);

        Assert.Empty(comments.Threads);
        Assert.Equal(0, (await harness.NewReaderOnAsync(1001)).Paragraphs[2].CommentCount);
    }

    [Fact]
    public async Task ChapterThreadsLeaveOutParagraphThreadsAndOnlyTheWriterOrTheTitlesAuthorMayDelete()
    {
        await using var harness = await ReaderHarness.StartAsync();
        var token = harness.Device.Auth.CurrentSession!.AccessToken;
        // This paragraph comment (ParagraphIndex 0) is posted before opening. The chapter view
        // must leave it out, so only the two later chapter posts appear.
        await harness.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, ParagraphIndex = 0, Text = "On the heading" }, token);
        var reader = await harness.OpenAsync(1001, 1, 101, 1, "the-salt-road");
        await reader.OpenChapterCommentsCommand.ExecuteAsync(null);
        var author = harness.Stubs.NewDevice("tunde_writes");
        await author.Auth.SignInAsync();
        var authorsPost = (await harness.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, Text = "Thank you for reading!" }, author.Auth.CurrentSession!.AccessToken)).Response!;
        var chidi = harness.Stubs.NewDevice("chidi_reads");
        await chidi.Auth.SignInAsync();
        await harness.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, Text = "Who owns the chest?" }, chidi.Auth.CurrentSession!.AccessToken);

        var comments = harness.NewComments();
        // The single recorded visit holds the parameters that OpenChapterCommentsCommand passed.
        comments.ApplyQueryAttributes(harness.Navigation.Visits.Single().Parameters!);
        await ReaderHarness.Until(() => !comments.IsBusy);

        // The other reader posted last and is listed first, ahead of the author's post. The badge
        // follows each poster's role, and the signed-in reader may delete neither.
        Assert.Equal([("Who owns the chest?", "Reader", false), ("Thank you for reading!", "Author", false)],
            comments.Threads.Select(t => (t.Text, t.RoleBadge, t.CanDelete)));

        // Threads[1] is the author's post. The refusal sets ErrorMessage and leaves both threads
        // in place.
        await comments.DeleteCommentCommand.ExecuteAsync(comments.Threads[1]);

        Assert.Equal("You can only delete your own comments.", comments.ErrorMessage);
        Assert.Equal(2, comments.Threads.Count);
        // The title's author can delete another reader's comment (Threads[0]) through the API.
        // Afterwards the chapter-level list holds only the author's own post.
        Assert.True((await harness.Stubs.Api.DeleteCommentAsync(comments.Threads[0].Id, author.Auth.CurrentSession.AccessToken)).ResponseCode == "00");
        Assert.Equal(authorsPost.Id, (await harness.Stubs.Api.ListCommentsAsync(1001, null, token)).Response!.Single().Id);
    }

    [Fact]
    public async Task ACommentOverTwoThousandCharactersIsRefusedAndKeptForEditing()
    {
        await using var harness = await ReaderHarness.StartAsync();
        var comments = harness.NewComments();
        comments.ApplyQueryAttributes(new Dictionary<string, object> { ["chapterId"] = 1001L });
        await ReaderHarness.Until(() => !comments.IsBusy);
        // 2001 characters is one over the limit named in the expected message.
        comments.NewCommentText = new string('a', 2001);

        await comments.PostCommentCommand.ExecuteAsync(null);

        Assert.Equal("Comments are limited to 2000 characters.", comments.ErrorMessage);
        Assert.Empty(comments.Threads);
        // The rejected text is kept as typed, so it can be shortened and posted again.
        Assert.Equal(2001, comments.NewCommentText.Length);
    }
}

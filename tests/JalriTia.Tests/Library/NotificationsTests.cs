/*
 * Tests the notifications view model and the stub API's notification endpoints. It covers listing
 * for the signed-in user, opening a notification at its title's detail page, and marking
 * notifications read one at a time or all at once. It also covers which comment events notify
 * whom, and that one user can neither list nor mark another user's notifications. Notifications
 * are either added straight into the harness store or produced by posting comments, then read back
 * through LoadNotificationsCommand, the unread count and ListNotificationsAsync.
 */
using Xunit;
using JalriTia.Client.ViewModels;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;
using JalriTia.Tests.Reader;

namespace JalriTia.Tests.Library;

/// <summary>Notifications: listed, opened at their title and marked read.</summary>
public class NotificationsTests
{
    [Fact]
    public async Task AReaderOpensANotificationAtItsTitleAndMarksTheRestRead()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        // The two notifications are added in this order, and the list is expected newest first, so
        // the chapter 1008 one added second comes first.
        reader.Store.AddNotification(reader.UserId, NotificationType.CommentReply, 1003, "tunde_writes replied to your comment");
        reader.Store.AddNotification(reader.UserId, NotificationType.NewChapterPublished, 1008, "New in Harmattan Letters: chapter 2");
        var notifications = new NotificationsViewModel(reader.Stubs.Api, reader.Device.Auth, reader.Navigation);
        // The session token is kept so the test can read the server-side unread count directly.
        var token = reader.Device.Auth.CurrentSession!.AccessToken;

        await notifications.LoadNotificationsCommand.ExecuteAsync(null);
        Assert.Equal([(1008L, "NewChapterPublished", "Harmattan Letters", false), (1003L, "CommentReply", "The Salt Road", false)],
            notifications.Notifications.Select(n => (n.ChapterId, n.Type, n.MediaTitle, n.IsRead)));

        // Opening the reply on chapter 1003 goes to its title's detail page by slug, not to the
        // chapter. It marks only that one notification read, which leaves an unread count of 1.
        await notifications.OpenNotificationCommand.ExecuteAsync(notifications.Notifications[1]);
        Assert.Equal(("titledetail", "the-salt-road"), (reader.Navigation.Visits[^1].Route, reader.Navigation.Visits[^1].Parameters!["slug"]));
        Assert.True(notifications.Notifications[1].IsRead);
        Assert.Equal(1, (await reader.Stubs.Api.GetUnreadNotificationCountAsync(token)).Response.Count);

        // Mark-all updates both the local items and the server count, which drops to 0.
        await notifications.MarkAllReadCommand.ExecuteAsync(null);
        Assert.All(notifications.Notifications, n => Assert.True(n.IsRead));
        Assert.Equal(0, (await reader.Stubs.Api.GetUnreadNotificationCountAsync(token)).Response.Count);
    }

    [Fact]
    public async Task AReplyNotifiesTheFirstCommenterAndACommentTheTitlesAuthorButNobodyOfTheirOwnPosts()
    {
        await using var reader = await ReaderHarness.StartAsync("ngozi_reads");
        // Three accounts take part: the signed-in reader starts a thread, a second reader and the
        // title's author reply to it, and then the first reader replies in the same thread.
        var chidi = reader.Stubs.NewDevice("chidi_reads");
        var author = reader.Stubs.NewDevice("tunde_writes");
        await chidi.Auth.SignInAsync();
        await author.Auth.SignInAsync();
        var comments = reader.NewComments();
        comments.ApplyQueryAttributes(new Dictionary<string, object> { ["chapterId"] = 1001L });
        // ApplyQueryAttributes starts the comment load on its own, so the test waits for IsBusy to
        // clear before posting.
        await ReaderHarness.Until(() => !comments.IsBusy);
        comments.NewCommentText = "Who owns the chest?";
        await comments.PostCommentCommand.ExecuteAsync(null);
        var threadId = comments.Threads.Single().Id;

        await reader.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, ParentCommentId = threadId, Text = "The salt merchant." }, chidi.Auth.CurrentSession!.AccessToken);
        await reader.Stubs.Api.PostCommentAsync(new PostCommentViewModel { ChapterId = 1001, ParentCommentId = threadId, Text = "Thanks for reading!" }, author.Auth.CurrentSession!.AccessToken);
        // StartReplyCommand targets the thread, so the next post becomes a reply under it rather
        // than a new thread.
        comments.StartReplyCommand.Execute(comments.Threads.Single());
        comments.NewCommentText = "Thank you both.";
        await comments.PostCommentCommand.ExecuteAsync(null);
        var notifications = new NotificationsViewModel(reader.Stubs.Api, reader.Device.Auth, reader.Navigation);
        await notifications.LoadNotificationsCommand.ExecuteAsync(null);

        // The thread starter gets one reply notification for each other replier, newest first.
        // Their own reply to the thread adds none.
        Assert.Equal(["tunde_writes replied to your comment", "chidi_reads replied to your comment"], notifications.Notifications.Select(n => n.Message));
        Assert.All(notifications.Notifications, n => Assert.Equal(("CommentReply", 1001L, "The Salt Road"), (n.Type, n.ChapterId, n.MediaTitle)));
        // The author gets one notification for each comment by someone else on the title, newest
        // first: the starter's reply, the second reader's reply and the thread start. The author's
        // own reply adds nothing.
        Assert.Equal(["ngozi_reads commented on The Salt Road: chapter 1", "chidi_reads commented on The Salt Road: chapter 1", "ngozi_reads commented on The Salt Road: chapter 1"],
            (await reader.Stubs.Api.ListNotificationsAsync(author.Auth.CurrentSession.AccessToken)).Response!.Select(n => n.Message));
    }

    [Fact]
    public async Task AnotherUsersNotificationIsNeitherListedNorMarkedRead()
    {
        await using var reader = await ReaderHarness.StartAsync("chidi_reads");
        // The notification belongs to user id 1, while the signed-in account is a different user.
        // Listing must leave it out, and the direct mark-read call must fail and leave it unread.
        var ngozis = reader.Store.AddNotification(1, NotificationType.NewChapterPublished, 1008, "New in Harmattan Letters: chapter 2");
        var notifications = new NotificationsViewModel(reader.Stubs.Api, reader.Device.Auth, reader.Navigation);

        await notifications.LoadNotificationsCommand.ExecuteAsync(null);
        var answer = await reader.Stubs.Api.MarkNotificationReadAsync(ngozis.Id, reader.Device.Auth.CurrentSession!.AccessToken);

        Assert.Empty(notifications.Notifications);
        Assert.NotEqual("00", answer.ResponseCode);
        Assert.False(ngozis.IsRead);
    }
}

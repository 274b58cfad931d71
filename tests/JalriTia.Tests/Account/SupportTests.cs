using Xunit;
using JalriTia.Client.Platform;
using JalriTia.Stubs;

namespace JalriTia.Tests.Account;

/// <summary>Support through SupportViewModel against the stand-ins.</summary>
public class SupportTests
{
    /// <summary>
    /// Builds a picked file of the given name and type holding that many zero bytes, 10 by default;
    /// only the type and the count of files matter here.
    /// </summary>
    private static PickedFile File(string name, string type, int bytes = 10) => new() { FileName = name, ContentType = type, Bytes = new byte[bytes] };

    [Fact]
    public async Task MyTicketsComeNewestFirstAndANewTicketGoesInWithItsAttachments()
    {
        await using var harness = await AccountHarness.StartAsync();
        lock (harness.Store.Gate)
            harness.Store.SupportTickets.Add(new StubSupportTicket
            {
                Id = harness.Store.NewId(), UserId = harness.UserId, Subject = "Chapter 3 will not open", Body = "It spins.", Status = "Resolved", CreatedAt = new DateTime(2025, 5, 1, 0, 0, 0, DateTimeKind.Utc),
            });
        var support = harness.NewSupport();
        await support.InitializeAsync();
        harness.Files.Next.AddRange([File("screen.png", "image/png"), File("receipt.pdf", "application/pdf")]);

        // Picking adds both queued files as pending attachments before the ticket text is set.
        await support.PickAttachmentCommand.ExecuteAsync(null);
        (support.Subject, support.Body) = ("Coins missing", "I paid but the wallet shows 40.");
        await support.SubmitTicketCommand.ExecuteAsync(null);

        Assert.Equal(("Ticket submitted — we'll get back to you by email.", (string?)null, 0), (support.SuccessMessage, support.ErrorMessage, support.PendingAttachments.Count));
        // The new ticket, Open with 2 attachments, comes before the seeded Resolved one with none;
        // pending attachments are emptied after submitting.
        Assert.Equal(["Coins missing Open 2", "Chapter 3 will not open Resolved 0"], support.Tickets.Select(t => $"{t.Subject} {t.Status} {t.AttachmentCount}"));
        Assert.Equal("I paid but the wallet shows 40.", support.Tickets[0].Message);
    }

    [Fact]
    public async Task ATicketWithoutTextOrWithAFileOfAnotherTypeOrTooManyFilesIsRefusedAndKept()
    {
        await using var harness = await AccountHarness.StartAsync();
        var support = harness.NewSupport();
        await support.InitializeAsync();
        support.Subject = "Hello";

        await support.SubmitTicketCommand.ExecuteAsync(null);

        Assert.Equal("Please fill in both a subject and a description.", support.ErrorMessage);

        support.Body = "See the notes.";
        harness.Files.Next.Add(File("notes.txt", "text/plain"));
        await support.PickAttachmentCommand.ExecuteAsync(null);
        // The wrong type is refused only at submit, and the file stays pending for the user to
        // remove.
        await support.SubmitTicketCommand.ExecuteAsync(null);

        Assert.Equal(("notes.txt is not an image (JPEG, PNG, WebP, GIF) or a PDF", 1), (support.ErrorMessage, support.PendingAttachments.Count));

        support.RemoveAttachmentCommand.Execute(support.PendingAttachments[0]);
        // The picker keeps returning its whole queue, so the text file is cleared before nine
        // images are queued.
        harness.Files.Next.Clear();
        harness.Files.Next.AddRange(Enumerable.Range(1, 9).Select(n => File($"page{n}.png", "image/png")));
        await support.PickAttachmentCommand.ExecuteAsync(null);
        // Nine files exceed the limit of eight; the subject is kept and no ticket is created.
        await support.SubmitTicketCommand.ExecuteAsync(null);

        Assert.Equal(("Attach at most 8 files", "Hello", 0), (support.ErrorMessage, support.Subject, support.Tickets.Count));
    }
}

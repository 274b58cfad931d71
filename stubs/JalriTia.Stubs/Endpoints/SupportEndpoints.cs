/*
 * Stands in for the backend's support endpoints under api/Support:
 * - POST CreateTicket (multipart subject, body, files): both texts required; at most 8 files of
 *   JPEG, PNG, WebP, GIF or PDF, 22 MB together; the new ticket is Open; gives its id;
 * - GET GetMyTickets: the caller's tickets, newest first.
 */
using System.Globalization;
using JalriTia.Domain.Dtos.SupportDtos;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Stubs;

/// <summary>
/// Each check answers the first failure with a 400 envelope, in order: form type, trimmed texts,
/// file count, MIME types, total size. A passing ticket's files are read fully into memory. The
/// ticket is then added under the store's Gate lock to the shared in-memory list that GetMyTickets
/// reads.
/// </summary>
public class SupportEndpoints : IEndpointGroup
{
    private const int MaxFiles = 8;
    private const long MaxTotalBytes = 22 * 1024 * 1024;
    private static readonly string[] AttachmentMimeTypes = ["image/jpeg", "image/png", "image/webp", "image/gif", "application/pdf"];

    public void Map(IEndpointRouteBuilder routes)
    {
        var support = routes.MapGroup("api/Support");

        support.MapPost("CreateTicket", async (HttpRequest request, Caller caller, StubStore store) =>
        {
            if (!request.HasFormContentType)
                return Reply.Fail("Send the ticket as a form");
            var form = await request.ReadFormAsync();
            var (subject, body) = (form["subject"].ToString().Trim(), form["body"].ToString().Trim());
            if (subject.Length == 0 || body.Length == 0)
                return Reply.Fail("A ticket needs a subject and a description");
            var files = form.Files.GetFiles("files");
            if (files.Count > MaxFiles)
                return Reply.Fail($"Attach at most {MaxFiles} files");
            if (files.FirstOrDefault(f => !AttachmentMimeTypes.Contains(f.ContentType.ToLowerInvariant())) is { } refused)
                return Reply.Fail($"{refused.FileName} is not an image (JPEG, PNG, WebP, GIF) or a PDF");
            if (files.Sum(f => f.Length) > MaxTotalBytes)
                return Reply.Fail("Attachments may come to 22 MB at most");

            var ticket = new StubSupportTicket { Id = store.NewId(), UserId = caller.UserId, Subject = subject, Body = body, CreatedAt = DateTime.UtcNow };
            foreach (var file in files)
            {
                using var bytes = new MemoryStream();
                await file.CopyToAsync(bytes);
                ticket.Attachments.Add(new StubSupportAttachment { FileName = file.FileName, MimeType = file.ContentType.ToLowerInvariant(), Bytes = bytes.ToArray() });
            }
            lock (store.Gate)
                store.SupportTickets.Add(ticket);
            return Reply.Ok(new IDPayload { Id = ticket.Id }, "Ticket submitted");
        });

        support.MapGet("GetMyTickets", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(store.SupportTickets.Where(t => t.UserId == caller.UserId).OrderByDescending(t => t.CreatedAt)
                    .Select(t => new SupportTicketVm
                    {
                        Subject = t.Subject,
                        Message = t.Body,
                        Status = t.Status,
                        CreatedAt = t.CreatedAt,
                        CreatedAtDisplay = t.CreatedAt.ToString("d MMM yyyy, HH:mm 'UTC'", CultureInfo.InvariantCulture),
                        AttachmentCount = t.Attachments.Count,
                    }).ToList());
        });
    }
}

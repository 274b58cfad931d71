/*
 * Part of the backend API stand-in: support tickets and their attachments.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubSupportTicket> SupportTickets { get; set; } = [];
}

public class StubSupportTicket
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    /// <summary>Open, InProgress, Resolved or Closed.</summary>
    public string Status { get; set; } = "Open";
    public DateTime CreatedAt { get; set; }
    public List<StubSupportAttachment> Attachments { get; set; } = [];
}

public class StubSupportAttachment
{
    public string FileName { get; set; } = string.Empty;
    public string MimeType { get; set; } = string.Empty;
    public byte[] Bytes { get; set; } = [];
}

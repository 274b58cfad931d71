/*
 * Carries a ticket's subject, message, status, creation time and attachment count.
 * CreatedAtDisplay is a separate string, not computed from CreatedAt.
 */
namespace JalriTia.Domain.Dtos.SupportDtos;

public class SupportTicketVm
{
    public string Subject { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public string CreatedAtDisplay { get; set; } = string.Empty;
    public int AttachmentCount { get; set; }
}

/*
 * A support ticket with a subject, body, status, optional assignee and escalation details, and its
 * attachments, which start as an empty list.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class SupportTicket : BaseDbModel
{
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public SupportTicketStatus Status { get; set; }
    public long? AssignedToUserId { get; set; }
    public DateTime? EscalatedAt { get; set; }
    public long? EscalatedByUserId { get; set; }
    public string? EscalationReason { get; set; }

    public ICollection<SupportTicketAttachment> Attachments { get; set; } = new List<SupportTicketAttachment>();
}

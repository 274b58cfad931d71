/*
 * Read model of a support ticket for admin lists, used by both the all-tickets and the
 * escalated-tickets response DTOs.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class AdminSupportTicketVm
    {
        public long Id { get; set; }
        public string Subject { get; set; } = string.Empty;
        public string Body { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Holds only how many attachments the ticket has, not the attachments themselves.
        /// </summary>
        public int AttachmentCount { get; set; }
        public long CreatedByUserId { get; set; }
        public string? CreatedByUsername { get; set; }
        /// <summary>
        /// Assignee and escalation fields are nullable, so a ticket that is not assigned or
        /// escalated can leave them empty.
        /// </summary>
        public long? AssignedToUserId { get; set; }
        public string? AssignedToUsername { get; set; }
        public DateTime? EscalatedAt { get; set; }
        public string? EscalationReason { get; set; }
    }
}

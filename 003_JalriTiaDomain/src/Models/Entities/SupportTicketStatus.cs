/*
 * Support ticket states, from open through in progress to resolved or closed.
 */
namespace JalriTia.Domain.Models.Entities;

public enum SupportTicketStatus
{
    Open,
    InProgress,
    Resolved,
    Closed
}

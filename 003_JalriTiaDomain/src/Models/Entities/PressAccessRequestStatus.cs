/*
 * Outcome of a press access request: pending, granted or rejected.
 */
namespace JalriTia.Domain.Models.Entities;

public enum PressAccessRequestStatus
{
    Pending,
    Granted,
    Rejected
}

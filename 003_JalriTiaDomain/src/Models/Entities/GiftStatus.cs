/*
 * Gift lifecycle: pending until it is completed or cancelled.
 */
namespace JalriTia.Domain.Models.Entities;

public enum GiftStatus
{
    Pending,
    Completed,
    Cancelled
}

/*
 * Business verification state: pending, verified or rejected.
 */
namespace JalriTia.Domain.Models.Entities;

public enum KybStatus
{
    Pending,
    Verified,
    Rejected
}

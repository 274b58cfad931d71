namespace JalriTia.Domain.Models.Entities;

/// <summary>
/// Review outcome of a title claim: pending, approved or rejected.
/// </summary>
public enum TitleClaimStatus
{
    Pending,
    Approved,
    Rejected
}

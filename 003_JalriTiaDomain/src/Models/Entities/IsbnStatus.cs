namespace JalriTia.Domain.Models.Entities;

public enum IsbnStatus
{
    Active,

    /// <summary>Parked while the milestone pool is empty.</summary>
    PendingPoolAssignment,

    /// <summary>Flagged as a false claim.</summary>
    FlaggedFalseClaim
}

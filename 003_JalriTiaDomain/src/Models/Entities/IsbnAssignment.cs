/*
 * Records an ISBN code given to an edition, and optionally to one of its physical editions, with
 * its source, status, attestation flag, issuing agency and country, and the creating user.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class IsbnAssignment
{
    public long Id { get; set; }
    public long EditionId { get; set; }
    public string Code { get; set; } = string.Empty;
    public IsbnSource Source { get; set; }
    public IsbnStatus Status { get; set; }
    public bool IsAttested { get; set; }
    public DateTime CreatedAt { get; set; }
    public long CreatedByUserId { get; set; }
    /// <summary>
    /// Null means no physical edition is linked to this code.
    /// </summary>
    public long? PhysicalEditionId { get; set; }
    public string? IssuingAgency { get; set; }
    public string? IssuingCountry { get; set; }

    // Navigation
    public Edition Edition { get; set; } = null!;
    public PhysicalEdition? PhysicalEdition { get; set; }
}

/*
 * A print material with its type, name and unit cost. ApprovalStatus defaults to Verified, and
 * ProposedByBusinessId may name the business that proposed it.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PrintMaterial
{
    public long Id { get; set; }
    public string MaterialType { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public decimal UnitCost { get; set; }
    public bool IsActive { get; set; }
    public KybStatus ApprovalStatus { get; set; } = KybStatus.Verified;
    public long? ProposedByBusinessId { get; set; }
}

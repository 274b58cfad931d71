/*
 * A print size with a name, dimension text, and optional width and height in inches.
 * ApprovalStatus defaults to Verified, and ProposedByBusinessId may name the business that
 * proposed it.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PrintSize
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Dimensions { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public decimal? WidthInches { get; set; }
    public decimal? HeightInches { get; set; }
    public KybStatus ApprovalStatus { get; set; } = KybStatus.Verified;
    public long? ProposedByBusinessId { get; set; }
}

/*
 * A price rate for one PressCapability: setup, per-page, binding and cover costs, optional option
 * modifier text, an effective-from date, and an IsCurrent flag that marks the rate in use.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PressPricing
{
    public long Id { get; set; }
    public long PressId { get; set; }
    public long CapabilityId { get; set; }
    public decimal SetupCost { get; set; }
    public decimal PerPageCost { get; set; }
    public decimal BindingCost { get; set; }
    public decimal CoverCost { get; set; }
    public string? OptionModifiers { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public bool IsCurrent { get; set; }

    public PressCapability Capability { get; set; } = null!;
}

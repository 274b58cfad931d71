/*
 * A press business: its name, KybStatus, payout details, active flag, and flags for choosing a
 * printing press and bidding as a print vendor.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PressBusiness
{
    public long Id { get; set; }
    public string BusinessName { get; set; } = string.Empty;
    public KybStatus KybStatus { get; set; }
    public string? PayoutDetails { get; set; }
    public bool IsActive { get; set; }
    public bool CanChoosePrintingPress { get; set; }
    public bool CanBidAsPrintVendor { get; set; }
}

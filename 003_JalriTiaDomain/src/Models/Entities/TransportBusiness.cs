/*
 * A transport business with its name, KybStatus, coverage text, payout details and active flag.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class TransportBusiness
{
    public long Id { get; set; }
    public string BusinessName { get; set; } = string.Empty;
    public KybStatus KybStatus { get; set; }
    public string? Coverage { get; set; }
    public string? PayoutDetails { get; set; }
    public bool IsActive { get; set; }
}

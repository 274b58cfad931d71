/*
 * A publishing business: its name, KybStatus, payout details, active flag and an optional slug.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class Publisher
{
    public long Id { get; set; }
    public string BusinessName { get; set; } = string.Empty;
    public KybStatus KybStatus { get; set; }
    public string? PayoutDetails { get; set; }
    public bool IsActive { get; set; }
    public string? Slug { get; set; }
}

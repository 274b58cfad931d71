/*
 * One verification attempt for the business named by BusinessType and BusinessId, keyed by a
 * provider ReferenceId; Status is a free string that starts at Pending.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class KybVerification : BaseDbModel
{
    public string Provider { get; set; } = "Dojah";
    public string ReferenceId { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public BusinessType BusinessType { get; set; }
    public long BusinessId { get; set; }
    public long StartedByUserId { get; set; }
    public DateTime? VerifiedAt { get; set; }
    public string? RawResponse { get; set; }
}

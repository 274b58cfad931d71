/*
 * One identity check for a user, keyed by a provider ReferenceId, with liveness result, date of
 * birth and raw response; Status starts at Pending.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class KycVerification : BaseDbModel
{
    public string Provider { get; set; } = "Dojah";
    public string ReferenceId { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public long UserId { get; set; }
    public bool LivenessPassed { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public DateTime? VerifiedAt { get; set; }
    public string? RawResponse { get; set; }
}

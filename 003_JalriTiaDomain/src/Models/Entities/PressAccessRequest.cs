/*
 * A publisher's request for press access, made by a user with a reason. Status, ResolvedAt and
 * ResolvedByAdminId record the outcome, and the last two stay null until they are set.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PressAccessRequest
{
    public long Id { get; set; }
    public long PublisherId { get; set; }
    public long RequestedByUserId { get; set; }
    public PressAccessRequestStatus Status { get; set; }
    public string Reason { get; set; } = string.Empty;
    public DateTime RequestedAt { get; set; }
    public DateTime? ResolvedAt { get; set; }
    public long? ResolvedByAdminId { get; set; }

    // Navigation
    public Publisher Publisher { get; set; } = null!;
}

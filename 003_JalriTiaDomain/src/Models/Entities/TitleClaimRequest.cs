/*
 * A user's claim on a title, with its status, creation time, and the time and user that resolved
 * it, both null until set.
 */
namespace JalriTia.Domain.Models.Entities;

public class TitleClaimRequest
{
    public long Id { get; set; }
    public long TitleId { get; set; }
    public long RequestingUserId { get; set; }
    public TitleClaimStatus Status { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? ResolvedAt { get; set; }
    public long? ResolvedByUserId { get; set; }

    // Navigation
    public Title Title { get; set; } = null!;
}

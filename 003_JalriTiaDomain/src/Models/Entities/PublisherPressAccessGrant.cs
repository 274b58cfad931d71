/*
 * An admin's time-limited grant of press access to a publisher, with a reason, scope, expiry time,
 * active flag and optional revoke time.
 */
namespace JalriTia.Domain.Models.Entities;

public class PublisherPressAccessGrant
{
    public long Id { get; set; }
    public long PublisherId { get; set; }
    public long GrantedByAdminId { get; set; }
    public string? Reason { get; set; }
    public DateTime GrantedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public string? Scope { get; set; }
    public bool IsActive { get; set; }
    public DateTime? RevokedAt { get; set; }

    public Publisher? Publisher { get; set; }
}

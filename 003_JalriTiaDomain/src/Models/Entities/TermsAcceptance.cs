/*
 * Records a user accepting one TermsVersion, with the acceptance time and a free-text method of
 * acceptance.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class TermsAcceptance
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long VersionId { get; set; }
    public DateTime AcceptedAt { get; set; }
    public string Method { get; set; } = string.Empty;

    // Navigation
    public User User { get; set; } = null!;
    public TermsVersion Version { get; set; } = null!;
}

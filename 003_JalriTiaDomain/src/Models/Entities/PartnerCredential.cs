/*
 * Holds an API credential for the partner named by PartnerType and PartnerId. Only hashes of the
 * key and secret are stored, along with scopes, active and sandbox flags, issue and revoke
 * details, and a Version that starts at 1.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PartnerCredential
{
    public long Id { get; set; }
    public BusinessType PartnerType { get; set; }
    public long PartnerId { get; set; }
    public string ApiKeyHash { get; set; } = string.Empty;
    public string SecretHash { get; set; } = string.Empty;
    public string Scopes { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public bool IsSandbox { get; set; }
    public int Version { get; set; } = 1;
    public long IssuedByUserId { get; set; }
    public DateTime IssuedAt { get; set; }
    public DateTime? RevokedAt { get; set; }
}

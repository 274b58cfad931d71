/*
 * A partner's webhook endpoint, keyed by PartnerType and PartnerId, with its listed event types,
 * an encrypted signing secret, and active and sandbox flags.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PartnerWebhook
{
    public long Id { get; set; }
    public BusinessType PartnerType { get; set; }
    public long PartnerId { get; set; }
    public string WebhookUrl { get; set; } = string.Empty;
    public string EventTypes { get; set; } = string.Empty;
    public string EncryptedSigningSecret { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public bool IsSandbox { get; set; }
    public DateTime CreatedAt { get; set; }
}

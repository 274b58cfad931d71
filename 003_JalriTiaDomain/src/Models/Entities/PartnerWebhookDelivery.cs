/*
 * Records one event payload sent to a PartnerWebhook, with its idempotency Guid, status, retry
 * count, last error and timestamps.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PartnerWebhookDelivery
{
    public long Id { get; set; }
    public long PartnerWebhookId { get; set; }
    public Guid IdempotencyKey { get; set; }
    public string EventType { get; set; } = string.Empty;
    public string Payload { get; set; } = string.Empty;
    public PartnerWebhookDeliveryStatus Status { get; set; }
    /// <summary>
    /// RetryCount and MaxRetries are plain ints, and this class keeps no bound between them.
    /// </summary>
    public int RetryCount { get; set; }
    public int MaxRetries { get; set; }
    public DateTime? LastAttemptAt { get; set; }
    public string? LastError { get; set; }
    public DateTime? DeliveredAt { get; set; }
    public DateTime CreatedAt { get; set; }
}

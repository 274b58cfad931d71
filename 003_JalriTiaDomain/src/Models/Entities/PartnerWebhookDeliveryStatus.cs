namespace JalriTia.Domain.Models.Entities;

// Delivery state of a partner webhook push. Queued = awaiting first attempt
// or awaiting a retry.
public enum PartnerWebhookDeliveryStatus
{
    Queued,
    Delivered,
    Failed
}

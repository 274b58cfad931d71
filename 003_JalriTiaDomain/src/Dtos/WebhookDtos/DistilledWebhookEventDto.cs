using System;
using System.Text.Json;

namespace JalriTia.Domain.Dtos.WebhookDtos
{
    // The provider-independent shape an accepted webhook is normalised into.
    public class DistilledWebhookEventDto
    {
        public Guid EventId { get; set; }
        public DateTime OccurredAtUtc { get; set; }
        public string EventType { get; set; } = string.Empty;
        public string Provider { get; set; } = string.Empty;
        public string TransactionReference { get; set; }
        public decimal? Amount { get; set; }
        public string Currency { get; set; }
        public string CustomerEmail { get; set; }
        public string Status { get; set; }

        // Which product surface this event belongs to, e.g. "PUBLISHING" or "SUBSCRIPTION".
        public string ProductCode { get; set; } = string.Empty;

        // The provider's original parsed JSON payload, untouched.
        public JsonElement RawPayload { get; set; }
    }
}

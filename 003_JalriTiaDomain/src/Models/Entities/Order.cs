/*
 * One reader's order for an edition, with optional physical edition, press, transporter and
 * publisher ids, a fulfillment type, a cross-border flag, a free-text status and timestamps.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class Order
{
    public long Id { get; set; }
    public long ReaderUserId { get; set; }
    public long EditionId { get; set; }
    public long? PhysicalEditionId { get; set; }
    public long? PressId { get; set; }
    public long? TransporterId { get; set; }
    public long? PublisherId { get; set; }
    public OrderFulfillmentType FulfillmentType { get; set; }
    public bool IsCrossBorder { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? TransportReceivedAt { get; set; }
}

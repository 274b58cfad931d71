namespace JalriTia.Domain.Constants.Statics;

// Event types pushed to a partner's registered webhook on each order
// lifecycle transition. Kept here rather than as bare string literals so
// the sending and delivery-row-writing sides can't drift.
public static class PartnerWebhookEventTypes
{
    public const string OrderJobRouted = "order.job_routed";                  // job open for platform acceptance
    public const string OrderDeliveryAssigned = "order.delivery_assigned";    // a deliverer accepted the job
    public const string OrderCancelled = "order.cancelled";                   // order cancelled
    public const string OrderDisputeRaised = "order.dispute_raised";          // reader raised a dispute
    public const string OrderDeliveryConfirmationNeeded = "order.delivery_confirmation_needed"; // nudges the reader to confirm delivery

    public static readonly IReadOnlyList<string> All =
    [
        OrderJobRouted,
        OrderDeliveryAssigned,
        OrderCancelled,
        OrderDisputeRaised,
        OrderDeliveryConfirmationNeeded,
    ];
}

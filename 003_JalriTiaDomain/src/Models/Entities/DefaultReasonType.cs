/*
 * Reasons a user can be flagged. Members take implicit values 0 to 6 in declared order.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DefaultReasonType
{
    NegativeCoinsRefundAbuse,

    ScreenshotAttempt,

    Fraud,

    Other,

    StandaloneRefundAbuse,

    PostPayoutRefundAbuse,

    AntiEvasionRelink
}

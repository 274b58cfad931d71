/*
 * Declares a grant status with three values and a payment method with two; both start at zero.
 */
namespace JalriTia.Domain.Models.Enums;

public enum AdminSubscriptionGrantStatus
{
    PendingPayment,
    Applied,
    PaymentFailed
}

public enum AdminSubscriptionPaymentMethod
{
    AdminCoins,
    Flutterwave
}

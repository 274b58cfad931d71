namespace JalriTia.Domain.Models.Entities;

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

/*
 * Subscription enums: how a subscription is paid, its current status, and its tier.
 */
namespace JalriTia.Domain.Models.Entities;

public enum SubscriptionMechanism
{
    CoinOneTime,
    StoreRecurring
}

public enum SubscriptionStatus
{
    Active,
    Cancelled,
    Expired
}

public enum SubscriptionTier
{
    BaseAi,
    HigherAi,
    Reader,
    CreatorPro
}

/*
 * How an entitlement was obtained: coins, money, a gift or a grant.
 */
namespace JalriTia.Domain.Models.Entities;

public enum EntitlementSource
{
    Coin,
    Money,
    Gift,
    Grant
}

/*
 * Records coins spent on a subscription, linking the coin transaction to an access window of
 * PeriodDays between AccessFrom and AccessUntil.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class CoinSubscriptionPurchase
    {
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public long UserId { get; set; }
        public int CoinsSpent { get; set; }
        public long CoinTxnId { get; set; }
        public int PeriodDays { get; set; }
        public DateTime AccessFrom { get; set; }
        public DateTime AccessUntil { get; set; }

        public Subscription? Subscription { get; set; }
    }
}

/*
 * Records an admin granting a subscription tier to a target user, optionally scoped to a business
 * type and id, for PeriodDays at a Price paid by a given method. Status tracks the grant's
 * progress, and Reason defaults to empty. SubscriptionId, AccessUntil and AppliedAt are nullable
 * and start null, so an unapplied grant has no subscription link and no access end.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class AdminSubscriptionGrant
    {
        public long Id { get; set; }
#nullable disable
        /// <summary>
        /// Nullable checks are off from here to the end of the class, so Plan may hold null even
        /// though it has no annotation.
        /// </summary>
        public long AdminUserId { get; set; }
        public long TargetUserId { get; set; }
        public SubscriptionTier Tier { get; set; }
        public string Plan { get; set; }
        public BusinessType? BusinessType { get; set; }
        public long? BusinessId { get; set; }
        public int PeriodDays { get; set; }
        public AdminSubscriptionPaymentMethod PaymentMethod { get; set; }
        public decimal Price { get; set; }
        public string? PaymentTxRef { get; set; }
        public string Reason { get; set; } = string.Empty;
        public AdminSubscriptionGrantStatus Status { get; set; }
        public long? SubscriptionId { get; set; }
        public DateTime? AccessUntil { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? AppliedAt { get; set; }
    }
}

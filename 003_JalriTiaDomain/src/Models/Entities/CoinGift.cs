/*
 * Records a gift of coins from a sender to a recipient. The recipient may be known only by email
 * until the gift is claimed. SentDebitTxnId is non-nullable, so every gift row points to the
 * sender's debit. ReceivedCreditTxnId and ClaimedAt are nullable and pair with the claim, while
 * ExpiresAt is also nullable, so a gift need not expire.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class CoinGift
    {
        public long Id { get; set; }
        public long SenderUserId { get; set; }
        /// <summary>Null while pending (no registered recipient yet). Set on claim.</summary>
        public long? RecipientUserId { get; set; }
        /// <summary>
        /// Raw recipient email entered by the sender. Kept after claim for audit;
        /// PII cleanup (nullify after legal retention window) deferred to post-MVP.
        /// </summary>
        public string? RecipientEmail { get; set; }
        public int CoinAmount { get; set; }
        /// <summary>Opaque token embedded in the delivery email. Null for unclaimed in-client gifts.</summary>
        public string? ClaimToken { get; set; }
        /// <summary>
        /// Status moves separately from the nullable claim fields, so it should be checked together
        /// with RecipientUserId and ClaimedAt.
        /// </summary>
        public GiftStatus Status { get; set; }
        public long SentDebitTxnId { get; set; }
        public long? ReceivedCreditTxnId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? ClaimedAt { get; set; }
        public DateTime? ExpiresAt { get; set; }
    }
}

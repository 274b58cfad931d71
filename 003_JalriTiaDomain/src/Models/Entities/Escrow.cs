/*
 * Holds an order's amount in escrow with a status and three nullable timestamps: when the
 * publisher marked delivery, when the reader was notified and when the money was released.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class Escrow
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public decimal Amount { get; set; }
        public EscrowStatus Status { get; set; }
        /// <summary>
        /// Example: on the production path, a delivery marked on day 0 allows release from day 14
        /// onward.
        /// </summary>
        public DateTime? PublisherMarkedDeliveredAt { get; set; } = null;
        /// <summary>Null until reader is notified.</summary>
        public DateTime? ReaderNotifiedAt { get; set; } = null;
        /// <summary>
        /// Null until escrow is released. DEV bypass sets: ReaderNotifiedAt + ReleasedAt simultaneously.
        /// Production path requires: PublisherMarkedDelivered + 14 days elapsed.
        /// </summary>
        public DateTime? ReleasedAt { get; set; } = null;
        /// <summary>
        /// Optional navigation; OrderId is the non-nullable key that ties the escrow to its order.
        /// </summary>
        public Order? Order { get; set; }
    }
}

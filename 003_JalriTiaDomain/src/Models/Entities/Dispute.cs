/*
 * Records a dispute on one order, with its type, the reader's optional choice, a status string and
 * resolution by user and time.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class Dispute
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public DisputeType Type { get; set; }
        /// <summary>Null until the reader makes a choice.</summary>
        public DisputeReaderChoice? ReaderChoice { get; set; } = null;
        /// <summary>
        /// MVP: Moderator role is admin function, so ResolvedByUserId will be an Admin user. Schema uses generic "ResolvedByUserId" for future flexibility when a dedicated Moderator role is introduced.
        /// </summary>
        public long? ResolvedByUserId { get; set; } = null;
        /// <summary>
        /// Null until the dispute is resolved, like ResolvedByUserId.
        /// </summary>
        public DateTime? ResolvedAt { get; set; }
        /// <summary>
        /// A plain string defaulting to empty rather than an enum, so its values are not checked
        /// here.
        /// </summary>
        public string Status { get; set; } = string.Empty;
        public Order Order { get; set; }
    }
}

/*
 * Stores the counters for one author's outreach escalation, keyed by AuthorUserId, with times for
 * the last failure, the last escalation and the last update.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// Tracks how an author is responding to escalated outreach.
    ///
    /// Every 30-day payment cycle that passes with no successful order-notification
    /// email, ConsecutiveFailedCycles is incremented and Level escalated by one step
    /// (capped at ThirdAttempt). Once an author successfully engages — any successful
    /// email send, including a replied check-in — the counter resets and Level returns
    /// to Normal.
    ///
    /// The escalation ladder:
    ///  1st failure: send "Please contact us" again
    ///  2nd failure: prompt for phone number
    ///  3rd failure: send special check-in address
    /// </summary>
    public class AuthorReachabilityState
    {
        public long Id { get; set; }
        public long AuthorUserId { get; set; }
        /// <summary>
        /// Example: after three failed cycles this reads 3 and Level is at its cap; a fourth
        /// failure makes it 4 while Level stays at ThirdAttempt.
        /// </summary>
        public int ConsecutiveFailedCycles { get; set; }
        public AuthorEscalationLevel Level { get; set; }
        /// <summary>
        /// Null until the first failed cycle is recorded; LastEscalatedAt likewise stays null until
        /// the first escalation.
        /// </summary>
        public DateTime? LastFailedCycleAt { get; set; }
        public DateTime? LastEscalatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}

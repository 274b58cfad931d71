using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// One row written per dispatch that discloses an order's recipient details to a business.
    /// The row carries no address text itself.
    /// </summary>
    public class AddressDisclosureLog
    {
        public long Id { get; set; }

        /// <summary>The order whose details are being disclosed.</summary>
        public long OrderId { get; set; }

        /// <summary>The kind of business the disclosure went to.</summary>
        public DisclosedToBusinessType BusinessType { get; set; }

        /// <summary>The id of the business the disclosure went to.</summary>
        public long BusinessId { get; set; }

        /// <summary>When the disclosure occurred.</summary>
        public DateTime DisclosedAt { get; set; }

        /// <summary>Navigation to the order.</summary>
        public Order Order { get; set; }
    }
}

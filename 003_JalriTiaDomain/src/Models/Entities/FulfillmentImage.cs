/*
 * Records a fulfilment photo for an order, with its type, the user who captured it, the capture
 * time and a path on disk.
 */
using System;
using JalriTia.Domain.Models.Enums;


namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class FulfillmentImage
    {
        public long Id { get; set; }
        public long OrderId { get; set; }

        /// <summary>
        /// Relative path: /api/fulfillment/{OrderId}/image/{Id}
        /// Image data is never inlined in the DB — stored on disk, encrypted until release.
        /// </summary>
        public string ImagePath { get; set; } = string.Empty;
        /// <summary>
        /// Classifies the photo through FulfillmentImageType.
        /// </summary>
        public FulfillmentImageType ImageType { get; set; }
        /// <summary>
        /// Records who took the photo; it is non-nullable, so every image has a capturing user.
        /// </summary>
        public long CapturedByUserId { get; set; }
        public DateTime CapturedAt { get; set; }
        /// <summary>Reveals to reader after the 30-day payment cycle closes.</summary>
        public bool SharedWithReader { get; set; }
        public Order? Order { get; set; }
    }
}

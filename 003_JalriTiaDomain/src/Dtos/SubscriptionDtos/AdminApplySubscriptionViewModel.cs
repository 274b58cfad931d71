/*
 * Input model an admin fills in to put another user on a subscription tier, checked by data
 * annotations before the request DTO carries it on.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.SubscriptionDtos
{
    public class AdminApplySubscriptionViewModel
    {
        [Required]
        public long TargetUserId { get; set; } // the grantee

        /// <summary>
        /// Plan and both business fields are optional; only TargetUserId, Tier, PaymentMethod and
        /// Reason carry Required.
        /// </summary>
        public string? Plan { get; set; }
        public string? BusinessType { get; set; } // Author, Publisher
        public long? BusinessId { get; set; } // the grantee's AuthorId or PublisherId

        [Required]
        public string Tier { get; set; } = string.Empty; // Free, Silver, Gold, Platinum

        /// <summary>
        /// PaymentMethod defaults to AdminCoins and Currency to NGN, so a client that leaves them
        /// out still sends non-empty values.
        /// </summary>
        [Required]
        public string PaymentMethod { get; set; } = "AdminCoins";
        public string Currency { get; set; } = "NGN";

        /// <summary>
        /// Required rejects null, empty and whitespace-only reasons, and StringLength then caps the
        /// text at 500 characters.
        /// </summary>
        [Required(ErrorMessage = "A reason is required for every admin-applied subscription")]
        [StringLength(500)]
        public string Reason { get; set; } = string.Empty;
    }
}

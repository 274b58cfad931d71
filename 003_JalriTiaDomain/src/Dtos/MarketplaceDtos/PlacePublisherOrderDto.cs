/*
 * Carries a publisher's direct print order: edition id, size, material, optional binding and
 * cover, hardcover and colour flags, quantity, press, transporter, cross-border flag and shipping
 * address. It mirrors PlaceOrderViewModel but keys on EditionId rather than PhysicalEditionId, and
 * its response reuses PlaceOrderResultVm.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. ViewModel mapping direct print spec choices from the publisher
    public class PlacePublisherOrderViewModel
    {
        [Required]
        public long EditionId { get; set; }  // The digital master record target
        
        [Required]
        public long SizeId { get; set; }
        
        [Required]
        public long MaterialId { get; set; }
        
        public bool WantsHardcover { get; set; }
        public bool WantsColor { get; set; }
        public long? BindingOptionId { get; set; }
        public long? CoverOptionId { get; set; }

        /// <summary>
        /// [Required] never fails on an int, so the range check alone rejects values below 1.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public int Quantity { get; set; } = 1;

        [Required]
        public long PressId { get; set; }
        
        [Required]
        public long TransporterId { get; set; }
        
        /// <summary>
        /// A plain bool, so it defaults to false when not set.
        /// </summary>
        public bool IsCrossBorder { get; set; }
        
        [Required]
        public long ShippingAddressId { get; set; }
    }

    public class PlacePublisherOrderRequestDto : BaseRequestDto<PlacePublisherOrderViewModel>
    {
        public PlacePublisherOrderRequestDto() : base() { }
    }

    // Response VM tracks the final cost and wallet deduct metrics
    public class PlacePublisherOrderResponseDto : BaseResponseDto<PlaceOrderResultVm>
    {
        public PlacePublisherOrderResponseDto() : base() { }
    }
}

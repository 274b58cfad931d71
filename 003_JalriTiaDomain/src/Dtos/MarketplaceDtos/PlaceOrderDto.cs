/*
 * Holds an order for a printed copy: the print spec, quantity, chosen press and transporter, a
 * cross-border flag and a shipping address id. The result reports the order id, total cost, a new
 * balance, and the author margin and platform commission amounts; PlacePublisherOrderResponseDto
 * reuses this result type.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class PlaceOrderViewModel
    {
        [Required]
        public long PhysicalEditionId { get; set; }

        /// <summary>
        /// Required here, whereas the quote request allows SizeId to be null.
        /// </summary>
        [Required]
        public long SizeId { get; set; }

        [Required]
        public long MaterialId { get; set; }

        public bool WantsHardcover { get; set; }
        public bool WantsColor { get; set; }
        public long? BindingOptionId { get; set; }
        public long? CoverOptionId { get; set; }

        /// <summary>
        /// The range rejects quantities below 1; the default is 1.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int Quantity { get; set; } = 1;

        [Required]
        public long PressId { get; set; }

        [Required]
        public long TransporterId { get; set; }

        public bool IsCrossBorder { get; set; }

        [Required]
        public long ShippingAddressId { get; set; }
    }

    public class PlaceOrderRequestDto : BaseRequestDto<PlaceOrderViewModel>
    {
        public PlaceOrderRequestDto() : base() { }
    }

    public class PlaceOrderResultVm
    {
        public long OrderId { get; set; }
        public decimal TotalCost { get; set; }
        public int NewBalance { get; set; }

        public decimal AuthorMarginAmount { get; set; }

        public decimal PlatformMarginCommission { get; set; }
    }

    public class PlaceOrderResponseDto : BaseResponseDto<PlaceOrderResultVm>
    {
        public PlaceOrderResponseDto() : base() { }
    }
}

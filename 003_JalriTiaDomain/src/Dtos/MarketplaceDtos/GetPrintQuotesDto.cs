/*
 * Asks for print quotes for one physical edition with a chosen material, optional size, binding
 * and cover, hardcover and colour wishes and a quantity, and returns a list of PrintQuoteVm rows,
 * each naming a press and its setup, per-unit and total costs.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The Quote Row VM
    public class PrintQuoteVm
    {
        public long PressId { get; set; }
        public string PressName { get; set; } = string.Empty;
        public decimal SetupCost { get; set; }
        public decimal PerUnitCost { get; set; }
        public decimal TotalCost { get; set; }
        /// <summary>
        /// Defaults to NGN unless the producer sets another code.
        /// </summary>
        public string Currency { get; set; } = "NGN";
        public string SizeName { get; set; } = string.Empty;
        public string SizeDimensions { get; set; } = string.Empty;
        public string MaterialName { get; set; } = string.Empty;
        public string? BindingOptionName { get; set; }
        public string? CoverOptionName { get; set; }
        public int PageCount { get; set; }
    }

    // 2. The Request Payload
    public class GetPrintQuotesViewModel
    {
        [Required]
        public long PhysicalEditionId { get; set; }

        /// <summary>
        /// Nullable here, unlike PlaceOrderViewModel.SizeId, so quotes can be asked for without
        /// fixing a size.
        /// </summary>
        public long? SizeId { get; set; }

        [Required]
        public long MaterialId { get; set; }

        public bool WantsHardcover { get; set; }
        public bool WantsColor { get; set; }
        public long? BindingOptionId { get; set; }
        public long? CoverOptionId { get; set; }

        /// <summary>
        /// Values below 1 fail the range check; the default of 1 passes.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int Quantity { get; set; } = 1;
    }

    public class GetPrintQuotesRequestDto : BaseRequestDto<GetPrintQuotesViewModel>
    {
        public GetPrintQuotesRequestDto() : base() { }
    }

    // 3. The Response Wrapper
    public class GetPrintQuotesResponseDto : BaseResponseDto<List<PrintQuoteVm>>
    {
        public GetPrintQuotesResponseDto() : base() { }
    }
}

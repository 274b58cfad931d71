/*
 * Asks which size and material pairs can be printed for one physical edition and returns a list of
 * rows, each pairing a size with a material and carrying a PressCount.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The Taxonomy Row VM
    public class PrintSizeAvailabilityVm
    {
        public long SizeId { get; set; }
        public string SizeName { get; set; } = string.Empty;
        public string Dimensions { get; set; } = string.Empty;
        public long MaterialId { get; set; }
        public string MaterialName { get; set; } = string.Empty;
        public long PressCount { get; set; } // How many presses support this build
    }

    // 2. The Request Payload
    public class GetAvailablePrintSizesViewModel
    {
        /// <summary>
        /// A value of 0 still satisfies [Required], since a long is never null.
        /// </summary>
        [Required]
        public long PhysicalEditionId { get; set; }
    }

    public class GetAvailablePrintSizesRequestDto : BaseRequestDto<GetAvailablePrintSizesViewModel>
    {
        /// <summary>
        /// Passes this view model to the shared request base as its payload type.
        /// </summary>
        public GetAvailablePrintSizesRequestDto() : base() { }
    }

    // 3. The Response Wrapper
    public class GetAvailablePrintSizesResponseDto : BaseResponseDto<List<PrintSizeAvailabilityVm>>
    {
        public GetAvailablePrintSizesResponseDto() : base() { }
    }
}

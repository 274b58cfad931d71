/*
 * Describes one print capability a press declares: the size and material it handles, optional
 * binding and cover options, hardcover and colour support, and an order-quantity window; the
 * response returns an IDPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class DeclareCapabilityViewModel
    {
        [Required]
        public long PressId { get; set; }

        [Required]
        public long SizeId { get; set; }

        [Required]
        public long MaterialId { get; set; }

        /// <summary>
        /// Nullable ids let a capability leave binding or cover unset.
        /// </summary>
        public long? BindingOptionId { get; set; }
        public long? CoverOptionId { get; set; }

        public bool SupportsHardcover { get; set; }
        public bool SupportsColor { get; set; }

        /// <summary>
        /// [Range(1, int.MaxValue)] rejects 0 and negative values; the default of 1 passes as is.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int MinOrderQty { get; set; } = 1;

        [Range(1, int.MaxValue)]
        public int MaxOrderQty { get; set; } = 1;
    }

    public class DeclareCapabilityRequestDto : BaseRequestDto<DeclareCapabilityViewModel>
    {
        public DeclareCapabilityRequestDto() : base() { }
    }

    public class DeclareCapabilityResponseDto : BaseResponseDto<IDPayload>
    {
        public DeclareCapabilityResponseDto() : base() { }
    }
}

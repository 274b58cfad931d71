/*
 * Returns the capabilities a press has declared, each as a PressCapabilityVm with size, material,
 * binding and cover names, its quantity window, an active flag and an optional current pricing
 * block.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    /// <summary>
    /// Groups the cost parts of one price with the time it takes effect from; no total is stored in
    /// this type.
    /// </summary>
    public class PressPricingVm
    {
        public decimal SetupCost { get; set; }
        public decimal PerPageCost { get; set; }
        public decimal BindingCost { get; set; }
        public decimal CoverCost { get; set; }
        public string? OptionModifiers { get; set; }
        public DateTime EffectiveFrom { get; set; }
    }

    public class PressCapabilityVm
    {
        public long CapabilityId { get; set; }
        public string SizeName { get; set; } = string.Empty;
        public string MaterialName { get; set; } = string.Empty;
        /// <summary>
        /// Nullable, matching the optional binding and cover ids a capability is declared with.
        /// </summary>
        public string? BindingOptionName { get; set; }
        public string? CoverOptionName { get; set; }
        public bool SupportsHardcover { get; set; }
        public bool SupportsColor { get; set; }
        public int MinOrderQty { get; set; }
        public int MaxOrderQty { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// May be null, so callers must check it before reading costs.
        /// </summary>
        public PressPricingVm? CurrentPricing { get; set; }
    }

    public class GetPressCapabilitiesViewModel
    {
        [Required]
        public long PressId { get; set; }
    }

    public class GetPressCapabilitiesRequestDto : BaseRequestDto<GetPressCapabilitiesViewModel>
    {
        public GetPressCapabilitiesRequestDto() : base() { }
    }

    public class GetPressCapabilitiesResponseDto : BaseResponseDto<List<PressCapabilityVm>>
    {
        public GetPressCapabilitiesResponseDto() : base() { }
    }
}

/*
 * Inputs for a publisher order and for claiming a legal takedown remedy, which is answered with an
 * order result.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class PlacePublisherOrderViewModel
{
    [Required]
    public long PhysicalEditionId { get; set; }

    [Required]
    public long ShippingAddressId { get; set; }

    [Required]
    public string Region { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to 1, so an omitted quantity passes; 0 or a negative value fails the inclusive
    /// range.
    /// </summary>
    [Range(1, int.MaxValue)]
    public int Quantity { get; set; } = 1;
}

public class ClaimLegalTakedownRemedyRequestDto : BaseRequestDto<ClaimLegalTakedownRemedyViewModel> { }

public class ClaimLegalTakedownRemedyResponseDto : BaseResponseDto<PlaceOrderResultVm> { }

public class ClaimLegalTakedownRemedyViewModel
{
    [Required]
    public long EditionId { get; set; }

    [Required]
    public long ShippingAddressId { get; set; }
}

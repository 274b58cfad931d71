/*
 * Request shapes for marketplace business actions: registering presses, publishers and
 * transporters, region pricing, print pricing, reviews, KYB status, profile flags and the shared
 * print vocabulary with its proposal flow. Each request type wraps one view model through
 * BaseRequestDto, and the view models carry DataAnnotations rules for a validator to apply to
 * incoming values. Several requests reuse a small by-id view model instead of declaring their own.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class RegisterPressRequestDto : BaseRequestDto<RegisterPressViewModel> { }

public class RegisterPressViewModel
{
    /// <summary>
    /// Required rejects null and, by default, empty or whitespace strings, and MinLength counts
    /// characters, so "A" fails and "AB" passes; the string.Empty default means an omitted field
    /// fails Required.
    /// </summary>
    [Required][MinLength(2)]
    public string BusinessName { get; set; } = string.Empty;
}

public class RegisterPublisherRequestDto : BaseRequestDto<RegisterPublisherViewModel> { }

public class RegisterPublisherViewModel
{
    [Required][MinLength(2)]
    public string BusinessName { get; set; } = string.Empty;
}

public class RegisterTransportRequestDto : BaseRequestDto<RegisterTransportViewModel> { }

public class RegisterTransportViewModel
{
    [Required][MinLength(2)]
    public string BusinessName { get; set; } = string.Empty;
    public string? Coverage { get; set; }
}

public class SetRegionPricingRequestDto : BaseRequestDto<SetRegionPricingViewModel> { }

public class SetRegionPricingViewModel
{
    /// <summary>
    /// Required never fails on a non-nullable long, so an omitted PublisherId binds as 0 and still
    /// passes validation here.
    /// </summary>
    [Required]
    public long PublisherId { get; set; }

    [Required][MaxLength(120)]
    public string Region { get; set; } = string.Empty;

    /// <summary>
    /// The double-based Range compares the decimal after conversion to double, with both ends
    /// inclusive: 0 passes, -0.01 fails, and there is no practical upper limit.
    /// </summary>
    [Range(0, double.MaxValue)]
    public decimal Price { get; set; }

    [Range(0, double.MaxValue)]
    public decimal ShippingPrice { get; set; }
}

/// <summary>
/// Listing reuses PublisherByIdViewModel, declared further down, as its payload.
/// </summary>
public class ListRegionPricingRequestDto : BaseRequestDto<PublisherByIdViewModel> { }

public class SetTransportRegionPricingRequestDto : BaseRequestDto<SetTransportRegionPricingViewModel> { }

public class SetTransportRegionPricingViewModel
{
    [Required]
    public long TransporterId { get; set; }

    [Required][MaxLength(120)]
    public string Region { get; set; } = string.Empty;

    /// <summary>
    /// IsCrossBorder has no rule, so an omitted value is simply false.
    /// </summary>
    public bool IsCrossBorder { get; set; }

    [Range(0, double.MaxValue)]
    public decimal Price { get; set; }
}

public class ListTransportRegionPricingRequestDto : BaseRequestDto<TransporterByIdViewModel> { }

public class TransporterByIdViewModel
{
    [Required]
    public long TransporterId { get; set; }
}

public class RemoveTransportRegionPricingRequestDto : BaseRequestDto<TransportRegionPricingByIdViewModel> { }

public class TransportRegionPricingByIdViewModel
{
    [Required]
    public long Id { get; set; }
}

public class SetPricingRequestDto : BaseRequestDto<SetPricingViewModel> { }

public class SetPricingViewModel
{
    [Required]
    public long CapabilityId { get; set; }

    /// <summary>
    /// Each cost accepts zero or more; a request that leaves one out sends 0 for it.
    /// </summary>
    [Range(0, double.MaxValue)] public decimal SetupCost { get; set; }
    [Range(0, double.MaxValue)] public decimal PerPageCost { get; set; }
    [Range(0, double.MaxValue)] public decimal BindingCost { get; set; }
    [Range(0, double.MaxValue)] public decimal CoverCost { get; set; }

    /// <summary>
    /// OptionModifiers is free-form text with no validation in this shape.
    /// </summary>
    public string? OptionModifiers { get; set; }

    /// <summary>
    /// EffectiveFrom may be null, and nothing in this type assigns a value in that case.
    /// </summary>
    public DateTime? EffectiveFrom { get; set; }
}

public class SubmitReviewRequestDto : BaseRequestDto<SubmitReviewViewModel> { }

public class ListReviewsForPressRequestDto : BaseRequestDto<PressByIdViewModel> { }

public class ListReviewsForTransportRequestDto : BaseRequestDto<TransporterByIdViewModel> { }

public class SetKybStatusRequestDto : BaseRequestDto<SetKybStatusViewModel>
{
}

public class SetKybStatusViewModel
{
    [Required]
    public long BusinessId { get; set; }

    /// <summary>
    /// BusinessType and KybStatus are plain strings checked only for presence, so any non-empty
    /// value passes validation.
    /// </summary>
    [Required]
    public string BusinessType { get; set; } = string.Empty;

    [Required]
    public string KybStatus { get; set; } = string.Empty;
}

public class SetPressProfileFlagsRequestDto : BaseRequestDto<SetPressProfileFlagsViewModel>
{
}

public class SetPressProfileFlagsViewModel
{
    [Required]
    public long PressId { get; set; }

    /// <summary>
    /// Required on these bools cannot fail, so an omitted flag arrives as false rather than being
    /// rejected.
    /// </summary>
    [Required]
    public bool CanChoosePrintingPress { get; set; }

    [Required]
    public bool CanBidAsPrintVendor { get; set; }
}

public class PublisherByIdViewModel
{
    [Required]
    public long PublisherId { get; set; }
}

public class GetPrintVocabRequestDto : BaseRequestDto<GetPrintVocabViewModel>
{
}

/// <summary>
/// Carries no fields; it gives the request a payload type.
/// </summary>
public class GetPrintVocabViewModel
{
}

public class ProposePrintMaterialRequestDto : BaseRequestDto<ProposePrintMaterialViewModel>
{
}

public class ProposePrintMaterialViewModel
{
    [Required]
    public long PressId { get; set; }

    [Required]
    public string MaterialType { get; set; } = string.Empty;

    [Required]
    public string Name { get; set; } = string.Empty;

    [Range(0, double.MaxValue)]
    public decimal UnitCost { get; set; }
}

public class ProposePrintSizeRequestDto : BaseRequestDto<ProposePrintSizeViewModel>
{
}

public class ProposePrintSizeViewModel
{
    [Required]
    public long PressId { get; set; }

    [Required]
    public string Name { get; set; } = string.Empty;

    [Required]
    [Range(0.01, 100.0)]
    public decimal WidthInches { get; set; }

    [Required]
    [Range(0.01, 100.0)]
    public decimal HeightInches { get; set; }

    /// <summary>
    /// Dimensions is a separate text field, checked only for presence, alongside the numeric width
    /// and height.
    /// </summary>
    [Required]
    public string Dimensions { get; set; } = string.Empty;
}

public class CreatePrintSizeRequestDto : BaseRequestDto<CreatePrintSizeViewModel>
{
}

public class CreatePrintSizeViewModel
{
    [Required]
    public string Name { get; set; } = string.Empty;

    [Required]
    [Range(0.01, 100.0)]
    public decimal WidthInches { get; set; }

    [Required]
    [Range(0.01, 100.0)]
    public decimal HeightInches { get; set; }

    [Required]
    public string Dimensions { get; set; } = string.Empty;
}

public class GetPendingPrintVocabProposalsRequestDto : BaseRequestDto<GetPendingPrintVocabProposalsViewModel>
{
}

public class GetPendingPrintVocabProposalsViewModel
{
}

public class GetMyPrintVocabProposalsRequestDto : BaseRequestDto<GetMyPrintVocabProposalsViewModel>
{
}

public class GetMyPrintVocabProposalsViewModel
{
    [Required]
    public long PressId { get; set; }
}

public class ResolvePrintVocabProposalRequestDto : BaseRequestDto<ResolvePrintVocabProposalViewModel>
{
}

public class ResolvePrintVocabProposalViewModel
{
    /// <summary>
    /// VocabType is a free string checked only for presence.
    /// </summary>
    [Required]
    public string VocabType { get; set; } = string.Empty;
    [Required]
    public long Id { get; set; }
    /// <summary>
    /// An omitted Approve binds as false, since Required cannot fail on a bool.
    /// </summary>
    [Required]
    public bool Approve { get; set; }
}

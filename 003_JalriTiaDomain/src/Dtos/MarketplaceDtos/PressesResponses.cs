/*
 * Response shapes for the marketplace actions, each a BaseResponseDto around its payload: a string
 * or id payload for writes, and list or nested view models for reads. The view models are flat
 * property bags that echo the request inputs and add identifiers, active flags and approval
 * details. Collection properties start as empty lists, so a response built without filling them
 * carries empty collections rather than null.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class RegisterPressResponseDto : BaseResponseDto<RegisterBusinessResultVm> { }

public class RegisterPublisherResponseDto : BaseResponseDto<RegisterBusinessResultVm> { }

public class RegisterTransportResponseDto : BaseResponseDto<RegisterBusinessResultVm> { }

/// <summary>
/// Shared by the press, publisher and transport registration responses; it pairs the new business
/// Id with an AccessToken string.
/// </summary>
public class RegisterBusinessResultVm
{
    public long Id { get; set; }
    public string AccessToken { get; set; } = string.Empty;
}

public class SetRegionPricingResponseDto : BaseResponseDto<StringPayload> { }

public class ListRegionPricingResponseDto : BaseResponseDto<List<RegionPricingVm>> { }

/// <summary>
/// Carries the Region, Price and ShippingPrice set through SetRegionPricingViewModel, plus the row
/// Id and an IsActive flag.
/// </summary>
public class RegionPricingVm
{
    public long Id { get; set; }
    public string Region { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public decimal ShippingPrice { get; set; }
    public bool IsActive { get; set; }
}

public class RemoveRegionPricingResponseDto : BaseResponseDto<StringPayload> { }

public class SetTransportRegionPricingResponseDto : BaseResponseDto<StringPayload> { }

public class RemoveTransportRegionPricingResponseDto : BaseResponseDto<StringPayload> { }

public class ListTransportRegionPricingResponseDto : BaseResponseDto<List<TransportRegionPricingVm>> { }

/// <summary>
/// Same shape for transporters, with IsCrossBorder and a single Price instead of a separate
/// shipping price.
/// </summary>
public class TransportRegionPricingVm
{
    public long Id { get; set; }
    public string Region { get; set; } = string.Empty;
    public bool IsCrossBorder { get; set; }
    public decimal Price { get; set; }
    public bool IsActive { get; set; }
}

public class SetPricingResponseDto : BaseResponseDto<IDPayload> { }

public class SetPressProfileFlagsResponseDto : BaseResponseDto<StringPayload> { }

public class SetKybStatusResponseDto : BaseResponseDto<StringPayload> { }

public class SubmitReviewResponseDto : BaseResponseDto<StringPayload> { }

public class ListReviewsForPressResponseDto : BaseResponseDto<List<ReviewVm>> { }

public class ListReviewsForTransportResponseDto : BaseResponseDto<List<ReviewVm>> { }

public class GetPrintVocabResponseDto : BaseResponseDto<PrintVocabVm> { }

public class PrintVocabVm
{
    /// <summary>
    /// Initialised with new() so the three lists are never null on a freshly constructed instance.
    /// </summary>
    public List<PrintMaterialVm> Materials { get; set; } = new();
    public List<PrintSizeVm> Sizes { get; set; } = new();
    public List<PrintOptionVm> Options { get; set; } = new();
}

public class PrintMaterialVm
{
    public long Id { get; set; }
    public string MaterialType { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public decimal UnitCost { get; set; }
}

/// <summary>
/// A request type for removing region pricing by the row Id held in RegionPricingByIdViewModel.
/// </summary>
public class RemoveRegionPricingRequestDto : BaseRequestDto<RegionPricingByIdViewModel> { }

public class RegionPricingByIdViewModel
{
    [Required]
    public long Id { get; set; }
}

public class ProposePrintMaterialResponseDto : BaseResponseDto<IDPayload> { }

public class CreatePrintSizeResponseDto : BaseResponseDto<IDPayload> { }

public class ProposePrintSizeResponseDto : BaseResponseDto<IDPayload> { }

public class GetPendingPrintVocabProposalsResponseDto : BaseResponseDto<PrintVocabProposalsVm> { }

public class GetMyPrintVocabProposalsResponseDto : BaseResponseDto<PrintVocabProposalsVm> { }

public class PrintVocabProposalsVm
{
    public List<PrintMaterialProposalVm> Materials { get; set; } = new();
    public List<PrintSizeProposalVm> Sizes { get; set; } = new();
    public List<PrintOptionProposalVm> Options { get; set; } = new();
}

/// <summary>
/// ApprovalStatus is a plain string, and the proposer fields are nullable so a row can carry no
/// proposing business.
/// </summary>
public class PrintMaterialProposalVm
{
    public long Id { get; set; }
    public string MaterialType { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public decimal UnitCost { get; set; }
    public string ApprovalStatus { get; set; } = string.Empty;
    public long? ProposedByBusinessId { get; set; }
    public string? ProposedByBusinessName { get; set; }
}

public class PrintSizeProposalVm
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Width and height are nullable here, while the create, propose and update size inputs require
    /// both within 0.01 to 100.
    /// </summary>
    public decimal? WidthInches { get; set; }
    public decimal? HeightInches { get; set; }
    public string Dimensions { get; set; } = string.Empty;
    public string ApprovalStatus { get; set; } = string.Empty;
    public long? ProposedByBusinessId { get; set; }
    public string? ProposedByBusinessName { get; set; }
}

public class ResolvePrintVocabProposalResponseDto : BaseResponseDto<StringPayload> { }

public class GrantPressAccessResponseDto : BaseResponseDto<IDPayload> { }

public class RevokePressAccessResponseDto : BaseResponseDto<StringPayload> { }

public class GetActiveGrantsResponseDto : BaseResponseDto<List<PressAccessGrantVm>> { }

/// <summary>
/// GrantedAt and ExpiresAt are non-nullable while Reason and Scope may be null; IsActive is
/// reported as its own flag next to the dates.
/// </summary>
public class PressAccessGrantVm
{
    public long GrantId { get; set; }
    public string? Reason { get; set; }
    public DateTime GrantedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public string? Scope { get; set; }
    public bool IsActive { get; set; }
}

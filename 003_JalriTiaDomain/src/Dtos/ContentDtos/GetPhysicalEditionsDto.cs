/*
 * Physical editions of an edition, requested with EditionByIdViewModel. Each PhysicalEditionVm
 * gives type, page count, author price, sale flag, an optional fixed size and a print-ready file
 * flag.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetPhysicalEditionsRequestDto : BaseRequestDto<EditionByIdViewModel>;

public class GetPhysicalEditionsResponseDto : BaseResponseDto<List<PhysicalEditionVm>>;

public class PhysicalEditionVm
{
    public long PhysicalEditionId { get; set; }
    public string PhysicalType { get; set; } = string.Empty;
    public int PageCount { get; set; }
    public decimal AuthorPrice { get; set; }
    public string? PrintSpecRef { get; set; }
    public bool IsAvailableForSale { get; set; }
    public long? FixedSizeId { get; set; }
    public string? FixedSizeName { get; set; }
    public bool HasPrintReadyFile { get; set; }
    /// <summary>
    /// These mirror the nullable ISBN fields of BookIdentificationVm but leave out the request id
    /// and fee.
    /// </summary>
    public string? IsbnCode { get; set; }
    public string? IsbnSource { get; set; }
    public string? IsbnStatus { get; set; }
    public string? IsbnRequestStatus { get; set; }
    public string? IsbnRequestRejectionReason { get; set; }
}

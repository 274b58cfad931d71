/*
 * Identification lookup for an edition, optionally narrowed to one physical edition. The response
 * gives the MinovoBookNumber plus ISBN and ISBN-request fields, which are nullable.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetBookIdentificationRequestDto : BaseRequestDto<EditionByIdViewModel>;

public class GetBookIdentificationResponseDto : BaseResponseDto<BookIdentificationVm>;

public class EditionByIdViewModel
{
    [Required]
    public long EditionId { get; set; }

    public long? PhysicalEditionId { get; set; }
}

public class BookIdentificationVm
{
    public string MinovoBookNumber { get; set; } = string.Empty;

    public string? IsbnCode { get; set; }
    public string? IsbnSource { get; set; }
    public string? IsbnStatus { get; set; }

    public long? IsbnRequestId { get; set; }
    public string? IsbnRequestStatus { get; set; }
    public string? IsbnRequestRejectionReason { get; set; }

    /// <summary>
    /// This is a plain decimal that defaults to zero, unlike the nullable request fields around it.
    /// </summary>
    public decimal IsbnRequestFeeNgn { get; set; }
}

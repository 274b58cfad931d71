/*
 * Paged admin list of ISBN requests. The response wraps a PagedResult of AdminIsbnRequestVm, a
 * flat row per request that combines the requester, payment or waiver, title and edition, agency
 * submission, issued code, rejection and refund.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class AdminListIsbnRequestsRequestDto : BaseRequestDto<AdminListIsbnRequestsViewModel>;

public class AdminListIsbnRequestsResponseDto : BaseResponseDto<PagedResult<AdminIsbnRequestVm>>;

public class AdminIsbnRequestVm
{
    public long Id { get; set; }
    public long RequestedByUserId { get; set; }
    public bool IsAdminInitiated { get; set; }
    public decimal FeeNgn { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? PaidAt { get; set; }
    public string? WaiverReason { get; set; }
    public long? WaivedByUserId { get; set; }
    public string? RequesterNotes { get; set; }
    public long TitleId { get; set; }
    public string? Description { get; set; }
    public long AuthorUserId { get; set; }
    public string? PublisherName { get; set; }
    public long EditionId { get; set; }
    public long? PhysicalEditionId { get; set; }
    public int? PageCount { get; set; }
    public string? Agency { get; set; }
    public string? AgencyCountry { get; set; }
    public string? AgencyReference { get; set; }
    /// <summary>
    /// The agency, submission, issued-code, rejection and refund-time fields are nullable, so a row
    /// can leave any of them null.
    /// </summary>
    public DateTime? SubmittedAt { get; set; }
    public string? IsbnCode { get; set; }
    public DateTime? IssuedAt { get; set; }
    public string? RejectionReason { get; set; }
    public bool NeedsRefund { get; set; }
    public DateTime? RefundedAt { get; set; }
    /// <summary>
    /// Status and the display names are strings that default to empty rather than null, so
    /// consumers can bind them without null checks.
    /// </summary>
    public string Status { get; set; } = string.Empty;
    public string RequestedByName { get; set; } = string.Empty;
    public string TitleName { get; set; } = string.Empty;
    public string AuthorName { get; set; } = string.Empty;
    public string Format { get; set; } = string.Empty;
    public string PublicationType { get; set; } = string.Empty;
    public string ContentLanguage { get; set; } = string.Empty;
}

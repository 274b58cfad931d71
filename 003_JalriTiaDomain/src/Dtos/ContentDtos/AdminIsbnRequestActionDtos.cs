/*
 * Admin request shapes for acting on ISBN requests: giving an ISBN to an edition, waiving, marking
 * as submitted to an agency, fulfilling, rejecting and marking as refunded. Each request pairs
 * BaseRequestDto with a view model whose data-annotation attributes hold the input rules.
 * IsbnRequestActionResponseDto wraps a StringPayload body.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class IsbnRequestActionResponseDto : BaseResponseDto<StringPayload>;

public class AdminGiveIsbnRequestDto : BaseRequestDto<AdminGiveIsbnViewModel>;

public class AdminGiveIsbnViewModel
{
    /// <summary>
    /// Required on a non-nullable long never fails, because an omitted EditionId defaults to 0 and
    /// Required accepts 0.
    /// </summary>
    [Required]
    public long EditionId { get; set; }

    public long? PhysicalEditionId { get; set; }

    /// <summary>
    /// Required leaves AllowEmptyStrings false, so it rejects null, empty or whitespace-only text.
    /// The empty-string default therefore fails validation when a client sends no reason.
    /// </summary>
    [Required(ErrorMessage = "A reason is required, e.g. the onboarding campaign")]
    [StringLength(500)]
    public string Reason { get; set; } = string.Empty;
}

public class AdminWaiveIsbnRequestDto : BaseRequestDto<AdminWaiveIsbnRequestViewModel>;

public class AdminWaiveIsbnRequestViewModel
{
    [Required]
    public long IsbnRequestId { get; set; }

    [Required(ErrorMessage = "A reason is required")]
    [StringLength(500)]
    public string Reason { get; set; } = string.Empty;
}

public class AdminMarkIsbnRequestSubmittedRequestDto : BaseRequestDto<AdminMarkIsbnRequestSubmittedViewModel>;

public class AdminMarkIsbnRequestSubmittedViewModel
{
    [Required]
    public long IsbnRequestId { get; set; }

    [Required]
    [StringLength(200)]
    public string Agency { get; set; } = string.Empty;

    [Required]
    [StringLength(100)]
    public string AgencyCountry { get; set; } = string.Empty;

    [StringLength(200)]
    public string? AgencyReference { get; set; }
}

public class AdminFulfilIsbnRequestDto : BaseRequestDto<AdminFulfilIsbnRequestViewModel>;

public class AdminFulfilIsbnRequestViewModel
{
    [Required]
    public long IsbnRequestId { get; set; }

    public bool FromPool { get; set; }

    /// <summary>
    /// StringLength with equal minimum and maximum means a given code must be exactly 13
    /// characters. A null code passes, because StringLength skips null, and FromPool carries no
    /// attribute linking it to Code.
    /// </summary>
    [StringLength(13, MinimumLength = 13)]
    public string? Code { get; set; }

    [StringLength(200)]
    public string? Agency { get; set; }

    [StringLength(100)]
    public string? AgencyCountry { get; set; }
}

public class AdminRejectIsbnRequestDto : BaseRequestDto<AdminRejectIsbnRequestViewModel>;

public class AdminRejectIsbnRequestViewModel
{
    [Required]
    public long IsbnRequestId { get; set; }

    [Required(ErrorMessage = "A reason is required — the author sees it")]
    [StringLength(500)]
    public string Reason { get; set; } = string.Empty;
}

/// <summary>
/// Reuses the by-id view model, so marking a request refunded takes only its id.
/// </summary>
public class AdminMarkIsbnRequestRefundedRequestDto : BaseRequestDto<AdminIsbnRequestByIdViewModel>;

public class AdminIsbnRequestByIdViewModel
{
    [Required]
    public long IsbnRequestId { get; set; }
}

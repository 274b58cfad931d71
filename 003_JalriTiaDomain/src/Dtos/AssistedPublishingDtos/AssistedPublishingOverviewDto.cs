/*
 * View models for assisted publishing. An author overview holds the author's KYC state, their
 * check-ins and a paged list of admin actions. A separate response lists an author's own active
 * check-ins. The check-in and action records are display shapes filled in elsewhere.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.AssistedPublishingDtos;

public class AssistedPublishingOverviewVm
{
    public long AuthorUserId { get; set; }
    public string AuthorName { get; set; } = string.Empty;
    public bool IsAuthorKycVerified { get; set; }
    /// <summary>
    /// Starts empty, so an author with no check-ins serializes an empty list instead of null.
    /// </summary>
    public List<AssistedPublishingCheckInVm> CheckIns { get; set; } = new();
    /// <summary>
    /// Starts as an empty page, so an author with no actions still yields a page object.
    /// </summary>
    public PagedResult<AssistedPublishingActionVm> Actions { get; set; } = new();
}

public class AssistedPublishingCheckInVm
{
    public long Id { get; set; }
    public long AuthorUserId { get; set; }
    public string AuthorName { get; set; } = string.Empty;
    public long AdminUserId { get; set; }
    public string AdminName { get; set; } = string.Empty;
    public string ContactMethod { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public DateTime ContactedAt { get; set; }
    public DateTime CreatedAt { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// Revocation details are nullable and stay unset on a check-in that has not been revoked.
    /// </summary>
    public DateTime? RevokedAt { get; set; }
    public string? RevokeReason { get; set; }
}

public class AssistedPublishingActionVm
{
    public DateTime CreatedAt { get; set; }
    public string AdminName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Endpoint { get; set; } = string.Empty;
    public string HttpMethod { get; set; } = string.Empty;
    public string? QueryString { get; set; }
    /// <summary>
    /// The query string and request excerpt are optional and can be null.
    /// </summary>
    public string? RequestExcerpt { get; set; }
    public int StatusCode { get; set; }
    public string? RefusedReason { get; set; }
}

// ── Author self-service visibility ──────────────────────────────

public class ListMyActiveCheckInsRequestDto : BaseRequestDto<UserByIdViewModel>
{
}

/// <summary>
/// Returns check-ins as a plain list, with no paging, unlike the overview's actions.
/// </summary>
public class ListMyActiveCheckInsResponseDto : BaseResponseDto<List<AssistedPublishingCheckInVm>>
{
}

/*
 * Requests and responses for a publisher asking for press access, for listing and resolving
 * pending requests, and for direct grant, revoke and active-grant lookups. Submitting returns an
 * id payload, while resolving returns a string payload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class SubmitPressAccessRequestRequestDto : BaseRequestDto<SubmitPressAccessRequestViewModel>
{ }

public class SubmitPressAccessRequestResponseDto : BaseResponseDto<IDPayload>
{ }

public class ListMyPressAccessRequestsRequestDto : BaseRequestDto<PublisherByIdViewModel>
{ }

public class ListMyPressAccessRequestsResponseDto : BaseResponseDto<List<PressAccessRequestVm>>
{ }

public class ListPendingPressAccessRequestsRequestDto : BaseRequestDto<ListPendingPressAccessRequestsViewModel>
{ }

public class ListPendingPressAccessRequestsResponseDto : BaseResponseDto<List<PressAccessRequestVm>>
{ }

public class ListPendingPressAccessRequestsViewModel
{
}

public class ResolvePressAccessRequestRequestDto : BaseRequestDto<ResolvePressAccessRequestViewModel>
{ }

public class ResolvePressAccessRequestResponseDto : BaseResponseDto<StringPayload>
{ }

public class ResolvePressAccessRequestViewModel
{
    [Required]
    public long RequestId { get; set; }

    /// <summary>
    /// An omitted Approve binds as false.
    /// </summary>
    [Required]
    public bool Approve { get; set; }

    /// <summary>
    /// Both may be null; unlike a direct grant, resolving a request does not demand an expiry.
    /// </summary>
    public DateTime? ExpiresAt { get; set; }

    public string? Scope { get; set; }
}

public class GrantPressAccessRequestDto : BaseRequestDto<GrantPressAccessViewModel>
{ }

public class GrantPressAccessViewModel
{
    [Required]
    public long PublisherId { get; set; }

    [Required]
    public string Reason { get; set; } = string.Empty;

    /// <summary>
    /// Required cannot fail on a non-nullable DateTime, so an omitted ExpiresAt binds as
    /// DateTime.MinValue and passes.
    /// </summary>
    [Required]
    public DateTime ExpiresAt { get; set; }

    public string? Scope { get; set; }
}

public class RevokePressAccessRequestDto : BaseRequestDto<RevokePressAccessViewModel>
{ }

public class RevokePressAccessViewModel
{
    [Required]
    public long GrantId { get; set; }
}

public class GetActiveGrantsRequestDto : BaseRequestDto<GetActiveGrantsViewModel>
{ }

public class GetActiveGrantsViewModel
{
    [Required]
    public long PublisherId { get; set; }
}

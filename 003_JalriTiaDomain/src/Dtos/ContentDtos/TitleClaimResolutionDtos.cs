/*
 * Input for approving or rejecting a title claim request.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class ResolveTitleClaimRequestDto : BaseRequestDto<ResolveTitleClaimViewModel> { }

public class ResolveTitleClaimResponseDto : BaseResponseDto<StringPayload> { }

public class ResolveTitleClaimViewModel
{
    [Required]
    public long ClaimRequestId { get; set; }

    /// <summary>
    /// Required never fails on a bool, so an omitted Approve binds as false, the same as not
    /// approving.
    /// </summary>
    [Required]
    public bool Approve { get; set; }
}

/*
 * Input for setting or clearing a legal takedown on a title.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class SetTitleLegalTakedownRequestDto : BaseRequestDto<SetTitleLegalTakedownViewModel> { }
public class SetTitleLegalTakedownResponseDto : BaseResponseDto<StringPayload> { }

public class SetTitleLegalTakedownViewModel
{
    [Required]
    public long TitleId { get; set; }

    /// <summary>
    /// Required does not catch an omitted bool; it binds as false, the same as an explicit false.
    /// </summary>
    [Required]
    public bool IsTakenDown { get; set; }
}

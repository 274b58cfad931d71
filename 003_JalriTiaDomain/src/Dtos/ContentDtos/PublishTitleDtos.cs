/*
 * Input for setting a title's published flag, with a StringPayload response.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class PublishTitleRequestDto : BaseRequestDto<PublishTitleViewModel> { }
public class PublishTitleResponseDto : BaseResponseDto<StringPayload> { }

public class PublishTitleViewModel
{
    [Required]
    public long TitleId { get; set; }

    /// <summary>
    /// An omitted IsPublished binds as false, since Required never fails on a bool.
    /// </summary>
    [Required]
    public bool IsPublished { get; set; }
}

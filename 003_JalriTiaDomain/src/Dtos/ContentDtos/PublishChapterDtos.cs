/*
 * Input for publishing or unpublishing a chapter.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class PublishChapterRequestDto : BaseRequestDto<PublishChapterViewModel> { }
public class PublishChapterResponseDto : BaseResponseDto<StringPayload> { }

public class PublishChapterViewModel
{
    [Required]
    public long ChapterId { get; set; }

    /// <summary>
    /// Required never rejects a bool, so an omitted flag binds as false, the same as an explicit
    /// false.
    /// </summary>
    [Required]
    public bool IsPublished { get; set; }
}

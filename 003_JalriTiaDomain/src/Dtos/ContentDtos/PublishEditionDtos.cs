/*
 * Input for setting an edition's published flag, with a StringPayload response.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class PublishEditionRequestDto : BaseRequestDto<PublishEditionViewModel> { }
public class PublishEditionResponseDto : BaseResponseDto<StringPayload> { }

public class PublishEditionViewModel
{
    [Required]
    public long EditionId { get; set; }

    /// <summary>
    /// Required cannot reject a bool; an omitted flag is indistinguishable from false.
    /// </summary>
    [Required]
    public bool IsPublished { get; set; }
}

/*
 * Input for bumping a standalone edition's version; IsMajor flags a major bump and defaults to
 * false when omitted.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class BumpStandaloneVersionRequestDto : BaseRequestDto<BumpStandaloneVersionViewModel> { }

public class BumpStandaloneVersionResponseDto : BaseResponseDto<StringPayload> { }

public class BumpStandaloneVersionViewModel
{
    [Required]
    public long EditionId { get; set; }

    public bool IsMajor { get; set; }
}

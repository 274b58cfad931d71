/*
 * Input for featuring or unfeaturing a title.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class SetTitleFeaturedRequestDto : BaseRequestDto<SetTitleFeaturedViewModel> { }
public class SetTitleFeaturedResponseDto : BaseResponseDto<StringPayload> { }

public class SetTitleFeaturedViewModel
{
    [Required]
    public long TitleId { get; set; }

    /// <summary>
    /// An omitted IsFeatured binds as false, which Required cannot detect on a bool.
    /// </summary>
    [Required]
    public bool IsFeatured { get; set; }
}

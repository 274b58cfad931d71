/*
 * Author-side title detail by title id, returning the same TitleDetailsVm shape as the public slug
 * lookup.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetTitleDetailForAuthorRequestDto : BaseRequestDto<TitleByIdViewModel>;

public class GetTitleDetailForAuthorResponseDto : BaseResponseDto<TitleDetailsVm>;

public class TitleByIdViewModel
{
    [Required]
    public long TitleId { get; set; }
}

/*
 * Public title detail lookup by slug; Required rejects an empty or whitespace slug, so the empty
 * default fails.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetTitleDetailsRequestDto : BaseRequestDto<GetTitleDetailsViewModel>;

public class GetTitleDetailsResponseDto : BaseResponseDto<TitleDetailsVm>;

public class GetTitleDetailsViewModel
{
    [Required]
    public string Slug { get; set; } = string.Empty;
}

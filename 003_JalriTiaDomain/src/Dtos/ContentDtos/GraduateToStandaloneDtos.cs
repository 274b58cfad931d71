/*
 * Input for graduating an edition to standalone at a given price, answered with a StringPayload.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class GraduateToStandaloneRequestDto : BaseRequestDto<GraduateToStandaloneViewModel> { }
public class GraduateToStandaloneResponseDto : BaseResponseDto<StringPayload> { }

public class GraduateToStandaloneViewModel
{
    [Required]
    public long EditionId { get; set; }

    /// <summary>
    /// Required cannot reject a decimal, so an omitted price binds as 0.
    /// </summary>
    [Required]
    public decimal Price { get; set; }
}

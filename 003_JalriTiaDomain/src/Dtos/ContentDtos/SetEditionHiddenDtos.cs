/*
 * Input for hiding or unhiding an edition.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class SetEditionHiddenRequestDto : BaseRequestDto<SetEditionHiddenViewModel> { }
public class SetEditionHiddenResponseDto : BaseResponseDto<StringPayload> { }

public class SetEditionHiddenViewModel
{
    [Required]
    public long EditionId { get; set; }

    /// <summary>
    /// Required never fails on a bool, so an omitted IsHidden binds as false.
    /// </summary>
    [Required]
    public bool IsHidden { get; set; }
}

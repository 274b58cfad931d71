/*
 * Input for setting a title's custom genre name.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class SetTitleCustomGenreRequestDto : BaseRequestDto<SetTitleCustomGenreViewModel> { }
public class SetTitleCustomGenreResponseDto : BaseResponseDto<StringPayload> { }

public class SetTitleCustomGenreViewModel
{
    [Required]
    public long           TitleId         { get; set; }
    /// <summary>
    /// Nullable and unvalidated, so null or empty names pass model validation.
    /// </summary>
    public string?        CustomGenreName { get; set; }
}

/*
 * Title update input with nullable fields besides the required id.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class UpdateTitleRequestDto : BaseRequestDto<UpdateTitleViewModel> { }
public class UpdateTitleResponseDto : BaseResponseDto<StringPayload> { }

public class UpdateTitleViewModel
{
    [Required]
    public long TitleId { get; set; }

    /// <summary>
    /// Both limits apply only to a non-null name: one character fails, 2 to 300 pass, and null
    /// skips them.
    /// </summary>
    [MinLength(2), MaxLength(300)]
    public string? Name             { get; set; }
    public string? Description      { get; set; }
    public long?   PrimaryGenreId   { get; set; }

    [MaxLength(300)]
    public string? CreditedAuthorName { get; set; }
}

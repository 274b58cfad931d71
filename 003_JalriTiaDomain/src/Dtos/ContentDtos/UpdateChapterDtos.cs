/*
 * Chapter update input: only the id is required; index, title, text, price override and note are
 * all nullable.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class UpdateChapterRequestDto : BaseRequestDto<UpdateChapterViewModel> { }
public class UpdateChapterResponseDto : BaseResponseDto<StringPayload> { }

public class UpdateChapterViewModel
{
    [Required]
    public long ChapterId { get; set; }

    public int?    Index        { get; set; }
    public string? Title        { get; set; }
    public string? ContentText  { get; set; }

    /// <summary>
    /// Range lets null through, so only an override that is actually sent must be non-negative.
    /// </summary>
    [Range(0, double.MaxValue)]
    public decimal? PriceOverride { get; set; }
    public string? ChapterNote { get; set; }
}

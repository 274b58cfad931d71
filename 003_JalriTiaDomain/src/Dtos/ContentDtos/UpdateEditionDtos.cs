/*
 * Edition update input: only the id is required and every other field is nullable.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class UpdateEditionRequestDto : BaseRequestDto<UpdateEditionViewModel> { }
public class UpdateEditionResponseDto : BaseResponseDto<StringPayload> { }

public class UpdateEditionViewModel
{
    [Required]
    public long EditionId { get; set; }

    public string? ContentLanguage    { get; set; }

    /// <summary>
    /// Range treats null as valid, so the check applies only when a price is sent.
    /// </summary>
    [Range(0, double.MaxValue)]
    public decimal? Price             { get; set; }

    [Range(0, double.MaxValue)]
    public decimal? UniformChapterPrice { get; set; }

    /// <summary>
    /// Inclusive bounds: 0 and 100 pass, 101 fails, and null skips the check.
    /// </summary>
    [Range(0, 100)]
    public int? SamplePercentage      { get; set; }
    public string? MaturityRating     { get; set; }
    public string? AiTag              { get; set; }
    public string? RecommendedFont    { get; set; }
}

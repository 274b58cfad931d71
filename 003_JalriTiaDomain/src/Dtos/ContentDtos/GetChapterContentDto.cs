/*
 * Reader-facing chapter content, looked up by chapter id. ChapterContentVm returns the text both
 * as plain paragraphs and as formatted paragraphs, along with lock state and unlock price,
 * previous and next chapter ids, and illustration ids with their placements.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetChapterContentRequestDto : BaseRequestDto<GetChapterContentViewModel>;

public class GetChapterContentResponseDto : BaseResponseDto<ChapterContentVm>;

public class GetChapterContentViewModel
{
    [Required]
    public long ChapterId { get; set; }
}

public class ChapterContentVm
{
    public long ChapterId { get; set; }
    /// <summary>
    /// Both paragraph lists start empty rather than null, so a response that fills neither still
    /// reads as empty lists.
    /// </summary>
    public List<string> Paragraphs { get; set; } = new List<string>();
    public List<FormattedParagraphVm> FormattedParagraphs { get; set; }
        = new List<FormattedParagraphVm>();
    public string? Title { get; set; }
    public string TitleSlug { get; set; } = string.Empty;
    public bool IsLocked { get; set; }
    /// <summary>
    /// PriceToUnlock is nullable and set separately from IsLocked; nothing here requires a price
    /// when IsLocked is true.
    /// </summary>
    public decimal? PriceToUnlock { get; set; }
    public string? ContentText { get; set; }
    public string? ChapterNote { get; set; }
    public long? PreviousChapterId { get; set; }
    public long? NextChapterId { get; set; }
    public int? PageCount { get; set; }
    public List<long> IllustrationIds { get; set; } = new List<long>();
    public List<ChapterIllustrationPlacementVm> IllustrationPlacements { get; set; }
        = new List<ChapterIllustrationPlacementVm>();
}

public class ChapterIllustrationPlacementVm
{
    public long Id { get; set; }
    public int AfterParagraphCount { get; set; }
}

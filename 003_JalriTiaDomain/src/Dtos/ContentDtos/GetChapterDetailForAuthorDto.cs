/*
 * Author-side chapter detail, looked up by chapter id. ChapterDetailVm carries the editable text,
 * price override, free and published flags, content-scan results, comic pages with their own scan
 * state, an audio flag and the illustrations.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetChapterDetailForAuthorRequestDto : BaseRequestDto<ChapterByIdViewModel>;

public class GetChapterDetailForAuthorResponseDto : BaseResponseDto<ChapterDetailVm>;

public class ChapterByIdViewModel
{
    [Required]
    public long ChapterId { get; set; }
}

public class ChapterDetailVm
{
    public long Id { get; set; }
    public long EditionId { get; set; }
    public string EditionFormat { get; set; } = string.Empty;
    public string EditionGroup { get; set; } = string.Empty;
    public int Index { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// ContentText is non-nullable here and defaults to empty, whereas the reader-facing
    /// ChapterContentVm allows null.
    /// </summary>
    public string ContentText { get; set; } = string.Empty;
    public decimal? PriceOverride { get; set; }
    public string? ChapterNote { get; set; }
    public bool IsFree { get; set; }
    public bool IsPublished { get; set; }
    public string ScanStatus { get; set; } = string.Empty;
    public string? ScanFlagReason { get; set; }
    /// <summary>
    /// A nullable bool holds three states: true, false, or null when no value was set.
    /// </summary>
    public bool? LikelyAiGenerated { get; set; }
    public DateTime? ScannedAt { get; set; }
    public List<ComicPageVm> Pages { get; set; } = new List<ComicPageVm>();
    public bool HasAudio { get; set; }
    public List<ChapterIllustrationVm> Illustrations { get; set; } = new List<ChapterIllustrationVm>();
}

/// <summary>
/// Each page carries its own ScanStatus and ScanFlagReason, separate from the chapter-level scan
/// fields, so a single page can be flagged on its own.
/// </summary>
public class ComicPageVm
{
        public long Id { get; set; }
        public int PageIndex { get; set; }
        public string Category { get; set; } = string.Empty;
        public string ScanStatus { get; set; } = string.Empty;
        public string? ScanFlagReason { get; set; }
}

/*
 * Reading progress: updates report one chapter's position, and a per-user query returns progress
 * rows that also carry title, edition and chapter details for display. Position is held two ways,
 * a nullable scroll fraction and a page index with page count, so one shape covers both scrolled
 * and paged reading.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.ComponentModel.DataAnnotations;

public class UpdateReadingProgressRequestDto   : BaseRequestDto<UpdateReadingProgressViewModel> { }
public class UpdateReadingProgressResponseDto  : BaseResponseDto<StringPayload> { }
public class GetMyReadingProgressRequestDto    : BaseRequestDto<UserByIdViewModel> { }
public class GetMyReadingProgressResponseDto   : BaseResponseDto<List<ReadingProgressVm>> { }

public class UpdateReadingProgressViewModel
{
    [Required]
    public long ChapterId { get; set; }

    /// <summary>
    /// Nullable and unranged; no attribute bounds it between 0 and 1.
    /// </summary>
    public double? ScrollProgressFraction { get; set; }

    /// <summary>
    /// Plain ints defaulting to 0, so an update that omits them reports page 0 of 0.
    /// </summary>
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }
}

public class ReadingProgressVm
{
    public long ChapterId { get; set; }
    public long TitleId { get; set; }
    public string TitleSlug { get; set; } = string.Empty;
    public string TitleName { get; set; } = string.Empty;
    public long EditionId { get; set; }
    public string EditionFormat { get; set; } = string.Empty;
    public int ChapterIndex { get; set; }
    public string? ChapterTitle { get; set; }
    public bool IsFree { get; set; }
    public double? ScrollProgressFraction { get; set; }
    public int LastReadPageIndex { get; set; }
    public int LastReadPageCount { get; set; }
    public DateTime LastTouchedAtUtc { get; set; }
}

/*
 * Lists a chapter's saved versions: each item pairs an integer version number with a text snapshot
 * and its creation time.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListChapterVersionsRequestDto : BaseRequestDto<ChapterByIdViewModel> { }

public class ListChapterVersionsResponseDto : BaseResponseDto<List<ChapterVersionVm>> { }

public class ChapterVersionVm
{
    public int    Version             { get; set; }
    public string ContentTextSnapshot { get; set; } = string.Empty;
    public DateTime CreatedAt         { get; set; }
}

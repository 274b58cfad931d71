/*
 * Lists an edition's standalone versions; unlike chapter versions, the version is a string, and a
 * major flag sits beside the text snapshot and creation time.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListStandaloneVersionsRequestDto : BaseRequestDto<EditionByIdViewModel> { }

public class ListStandaloneVersionsResponseDto : BaseResponseDto<List<StandaloneVersionVm>> { }

public class StandaloneVersionVm
{
    public string Version               { get; set; } = string.Empty;
    public bool   IsMajor               { get; set; }
    public string ContentTextSnapshot   { get; set; } = string.Empty;
    public DateTime CreatedAt           { get; set; }
}

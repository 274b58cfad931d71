/*
 * Library entitlements for one user, requested with a user-id view model. Each entry names a title
 * and edition and shows whether the whole edition is owned, how many chapters are unlocked and
 * when access was first acquired.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetMyEntitlementsRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetMyEntitlementsResponseDto : BaseResponseDto<List<MyLibraryEntryVm>>;

public class MyLibraryEntryVm
{
    public long TitleId { get; set; }
    public string TitleSlug { get; set; } = string.Empty;
    public string TitleName { get; set; } = string.Empty;
    public long PrimaryGenreId { get; set; }
    public string GenreName { get; set; } = string.Empty;
    public bool HasCoverImage { get; set; }
    public long EditionId { get; set; }
    public string Format { get; set; } = string.Empty;
    public string ContentLanguage { get; set; } = string.Empty;
    public bool OwnsWholeEdition { get; set; }
    public int UnlockedChapterCount { get; set; }
    public DateTime FirstAcquiredAt { get; set; }
}

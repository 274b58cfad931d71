/*
 * Offline reading packages for single chapters: issuing and renewing both take the same
 * chapter-and-session input and return an OfflinePackageVm, while a separate query lists an
 * edition's chapters and flags those that already have an active package. The package holds an
 * encrypted content key, a tier, and issue and expiry times, plus content fields for text, comic
 * pages or audio with its MIME type; these content fields are nullable, so any of them may be
 * absent.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class IssueOfflinePackageRequestDto : BaseRequestDto<OfflinePackageChapterViewModel> { }
public class IssueOfflinePackageResponseDto : BaseResponseDto<OfflinePackageVm> { }

public class RenewOfflinePackageRequestDto : BaseRequestDto<OfflinePackageChapterViewModel> { }
public class RenewOfflinePackageResponseDto : BaseResponseDto<OfflinePackageVm> { }

public class GetDownloadableChaptersRequestDto : BaseRequestDto<GetDownloadableChaptersViewModel> { }
public class GetDownloadableChaptersResponseDto : BaseResponseDto<List<DownloadableChapterVm>> { }

public class GetDownloadableChaptersViewModel
{
    /// <summary>
    /// Unvalidated; a missing edition id binds as 0.
    /// </summary>
    public long EditionId { get; set; }
}

public class DownloadableChapterVm
{
    public long ChapterId { get; set; }
    public int Index { get; set; }
    public string Title { get; set; } = string.Empty;
    public bool HasActiveOfflinePackage { get; set; }
}

public class OfflinePackageChapterViewModel
{
    public long ChapterId { get; set; }
    public long SessionId { get; set; }
}

public class OfflinePackageVm
{
    public long ChapterId { get; set; }
    public string Format { get; set; } = string.Empty;
    public string EncryptedContentKey { get; set; } = string.Empty;
    public string? ChapterTitle { get; set; }
    public string? EncryptedContent { get; set; }
    public List<OfflinePackagePageVm>? ComicPages { get; set; }
    public byte[]? EncryptedAudioBytes { get; set; }
    public string? AudioMimeType { get; set; }
    public string Tier { get; set; } = string.Empty;
    public DateTime IssuedAt { get; set; }
    public DateTime ExpiresAt { get; set; }
}

/*
 * Cover image types: an upload request with a StringPayload response, and a by-title-id fetch
 * whose result holds the image bytes and MIME type.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class UploadTitleCoverRequestDto : BaseRequestDto<UploadTitleCoverViewModel> { }
public class UploadTitleCoverResponseDto : BaseResponseDto<StringPayload> { }

public class GetTitleCoverImageRequestDto  : BaseRequestDto<GetTitleCoverImageViewModel> { }

public class GetTitleCoverImageViewModel { [Required] public long TitleId { get; set; } }

public class TitleCoverImageResult
{
    /// <summary>
    /// Both nullable, so a result may carry no image.
    /// </summary>
    public byte[]? Bytes    { get; set; }
    public string? MimeType { get; set; }
}

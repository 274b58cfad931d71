/*
 * Cover image shapes for an edition: an upload request answered with a StringPayload, a fetch
 * request by edition id, and EditionCoverImageResult, which holds the raw bytes and their MIME
 * type.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class UploadEditionCoverRequestDto : BaseRequestDto<UploadEditionCoverViewModel>;

public class UploadEditionCoverResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload>;

public class GetEditionCoverImageRequestDto : BaseRequestDto<GetEditionCoverImageViewModel>;

public class GetEditionCoverImageViewModel
{
    [Required]
    public long EditionId { get; set; }
}

public class EditionCoverImageResult
{
    public byte[] Bytes { get; set; } = null!;
    public string MimeType { get; set; } = null!;
}

/*
 * Manuscript upload for an edition: the file arrives as raw bytes with its original name and
 * content type, and the result reports the upload id, counts of created, rejected and failed
 * chapters, counts of images extracted or failed, and a separate not-extracted flag.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class UploadManuscriptRequestDto : BaseRequestDto<UploadManuscriptViewModel> { }

public class UploadManuscriptResponseDto : BaseResponseDto<UploadManuscriptResultPayload> { }

public class UploadManuscriptViewModel
{
    [Required]
    public long EditionId { get; set; }

    /// <summary>
    /// Nullable with no attribute, so a request without file bytes still passes model validation.
    /// </summary>
    public byte[]? ManuscriptFileBytes    { get; set; }
    public string? OriginalFileName       { get; set; }
    public string? OriginalContentType    { get; set; }
}

public class UploadManuscriptResultPayload
{
    public long ManuscriptUploadId    { get; set; }
    public int  CreatedChapterCount   { get; set; }
    public int  RejectedCandidateCount { get; set; }
    public int  FailedChapterCount    { get; set; }
    public int  ImagesExtracted       { get; set; }
    public int  ImagesFailed          { get; set; }
    public bool ImagesNotExtracted    { get; set; }
}

/*
 * Input for recording a check-in with an author, plus a StringPayload response type for check-in
 * actions.
 */
namespace JalriTia.Domain.Dtos.AssistedPublishingDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class RecordCheckInRequestDto : BaseRequestDto<RecordCheckInViewModel> { }

public class AssistedPublishingActionResponseDto : BaseResponseDto<StringPayload> { }

public class RecordCheckInViewModel
{
    /// <summary>
    /// Required cannot reject a value-type id, so an unset id arrives as 0.
    /// </summary>
    [Required]
    public long AuthorUserId { get; set; }

    /// <summary>
    /// Required rejects empty or whitespace-only text, so the empty default fails validation until
    /// notes are filled in.
    /// </summary>
    [Required(ErrorMessage = "Describe the conversation — what the author asked you to do")]
    [StringLength(1000)]
    public string Notes { get; set; } = string.Empty;

    [Required]
    public string ContactMethod { get; set; } = "Phone";

    public DateTime? ContactedAt { get; set; }
}

/*
 * Request and response shapes for decoding a watermark from text. The request carries the required
 * Text, and the result reports Found plus, when set, the matching user, chapter and issue time.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.AccountabilityDtos;

public class DecodeContentWatermarkRequestDto : BaseRequestDto<DecodeContentWatermarkViewModel>
{
}

public class DecodeContentWatermarkResponseDto : BaseResponseDto<DecodeContentWatermarkResultVm>
{
}

public class DecodeContentWatermarkViewModel
{
    [Required]
    public string Text { get; set; } = string.Empty;
}

public class DecodeContentWatermarkResultVm
{
    public bool Found { get; set; }
    /// <summary>
    /// The identity fields are nullable, so a not-found result can leave them empty.
    /// </summary>
    public long? UserId { get; set; }
    public string? Username { get; set; }
    public string? UserEmail { get; set; }
    public long? ChapterId { get; set; }
    public string? ChapterTitle { get; set; }
    public DateTime? IssuedAtUtc { get; set; }
}

/*
 * Input naming one notification to mark read, and its StringPayload response type.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class MarkNotificationReadResponseDto : BaseResponseDto<StringPayload> { }

public class MarkNotificationReadViewModel
{
    [Required]
    public long NotificationId { get; set; }
}

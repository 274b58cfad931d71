/*
 * Input for revoking a recorded check-in by id, with an optional reason of up to 500 characters.
 */
namespace JalriTia.Domain.Dtos.AssistedPublishingDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class RevokeCheckInRequestDto : BaseRequestDto<RevokeCheckInViewModel> { }

public class RevokeCheckInViewModel
{
    [Required]
    public long CheckInId { get; set; }

    [StringLength(500)]
    public string? Reason { get; set; }
}

/*
 * A request that flags a user, with a reason, a response type and optional detail and expiry, and
 * a response holding an id payload.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.AccountabilityDtos;

public class FlagUserRequestDto : BaseRequestDto<FlagUserViewModel>
{
}

public class FlagUserResponseDto : BaseResponseDto<IDPayload>
{
}

public class FlagUserViewModel
{
    [Required]
    public long TargetUserId { get; set; }

    [Required]
    public string ReasonType { get; set; } = string.Empty;

    /// <summary>"None", "TempBlock", "Ban", or "MandateKyc" — defaults to None.</summary>
    [Required]
    public string ResponseType { get; set; } = "None";

    public string? Detail { get; set; }

    /// <summary>For TempBlock — optional duration-based expiry.</summary>
    public DateTime? BlockedUntil { get; set; }
}

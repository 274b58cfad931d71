/*
 * Request naming the flag to resolve by its id, and a response carrying a string payload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.AccountabilityDtos;

public class ResolveFlagRequestDto : BaseRequestDto<ResolveFlagViewModel>
{
}

public class ResolveFlagResponseDto : BaseResponseDto<StringPayload>
{
}

public class ResolveFlagViewModel
{
    [Required]
    public long FlagId { get; set; }
}

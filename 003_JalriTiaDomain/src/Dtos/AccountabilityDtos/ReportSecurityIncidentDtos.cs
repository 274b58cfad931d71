/*
 * Request shape for reporting a security incident on a named platform with optional detail. The
 * response returns an id payload.
 */
using JalriTia.Domain.Models;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.AccountabilityDtos;

public class ReportSecurityIncidentRequestDto : BaseRequestDto<ReportSecurityIncidentViewModel>
{
}

public class ReportSecurityIncidentResponseDto : BaseResponseDto<IDPayload>
{
}

public class ReportSecurityIncidentViewModel
{
    [Required]
    public string Platform { get; set; } = string.Empty;

    public string? Detail { get; set; }
}

/*
 * Author-supplied ISBN for an edition, or optionally one of its physical editions, together with
 * an ownership attestation.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class SupplyOwnIsbnRequestDto : BaseRequestDto<SupplyOwnIsbnViewModel>;

public class SupplyOwnIsbnResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload>;

public class SupplyOwnIsbnViewModel
{
    [Required]
    public long EditionId { get; set; }

    public long? PhysicalEditionId { get; set; }

    [Required]
    [StringLength(13, MinimumLength = 13)]
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// A bool Range from true to true accepts only true, so an unticked attestation fails
    /// validation.
    /// </summary>
    [Range(typeof(bool), "true", "true", ErrorMessage = "You must attest ownership of this ISBN")]
    public bool IsAttested { get; set; }
}

/*
 * Wrappers for creating a print material and for updating a print size, the latter answered with a
 * string payload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class CreatePrintMaterialRequestDto : BaseRequestDto<CreatePrintMaterialViewModel> { }

public class CreatePrintMaterialResponseDto : BaseResponseDto<IDPayload> { }

public class UpdatePrintSizeRequestDto : BaseRequestDto<UpdatePrintSizeViewModel> { }

public class UpdatePrintSizeResponseDto : BaseResponseDto<StringPayload> { }

/// <summary>
/// An update carries only the size Id plus width and height, each limited inclusively to 0.01
/// through 100.
/// </summary>
public class UpdatePrintSizeViewModel
{
    [Required]
    public long Id { get; set; }

    [Required]
    [Range(0.01, 100.0)]
    public decimal WidthInches { get; set; }

    [Required]
    [Range(0.01, 100.0)]
    public decimal HeightInches { get; set; }
}

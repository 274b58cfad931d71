/*
 * Request to make an edition free, keyed by edition id.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;

public class SetEditionFreeRequestDto : BaseRequestDto<EditionByIdViewModel> { }
public class SetEditionFreeResponseDto : BaseResponseDto<StringPayload> { }

/*
 * Request to claim a title by id, answered with a StringPayload.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;

public class RequestTitleClaimRequestDto : BaseRequestDto<TitleByIdViewModel> { }

public class RequestTitleClaimResponseDto : BaseResponseDto<StringPayload> { }

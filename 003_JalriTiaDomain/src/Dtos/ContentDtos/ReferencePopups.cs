/*
 * Binds reference-popup generation and listing requests to a chapter id; generation answers with a
 * string payload.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.ContentDtos
{
	public class GenerateReferencePopupsRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
	public class GenerateReferencePopupsResponseDto : BaseResponseDto<StringPayload> { }

	public class ListReferencePopupsRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
}

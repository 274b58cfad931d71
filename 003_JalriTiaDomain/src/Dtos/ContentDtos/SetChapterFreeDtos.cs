/*
 * Request to make a chapter free, keyed by chapter id.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;

public class SetChapterFreeRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
public class SetChapterFreeResponseDto : BaseResponseDto<StringPayload> { }

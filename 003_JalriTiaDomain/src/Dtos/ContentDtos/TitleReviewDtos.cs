/*
 * Review operations on a title: submitting returns the review, fetching one's own review takes a
 * title id, and deleting by title id returns a StringPayload.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;

public class SubmitTitleReviewRequestDto : BaseRequestDto<SubmitTitleReviewViewModel> { }

public class SubmitTitleReviewResponseDto : BaseResponseDto<TitleReviewVm> { }

public class GetMyTitleReviewRequestDto : BaseRequestDto<TitleByIdViewModel> { }

public class GetMyTitleReviewResponseDto : BaseResponseDto<TitleReviewVm> { }

public class DeleteTitleReviewRequestDto : BaseRequestDto<TitleByIdViewModel> { }

public class DeleteTitleReviewResponseDto : BaseResponseDto<StringPayload> { }

/*
 * Paged list of a title's reviews, using the PagedResult wrapper from the controller models.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListTitleReviewsRequestDto : BaseRequestDto<ListTitleReviewsViewModel> { }

public class ListTitleReviewsResponseDto : BaseResponseDto<PagedResult<TitleReviewListItemVm>> { }

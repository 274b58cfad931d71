/*
 * Paged publisher listing: the response wraps a PagedResult of PublisherSummaryVm.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListPublishersRequestDto : BaseRequestDto<ListPublishersViewModel>;

public class ListPublishersResponseDto : BaseResponseDto<PagedResult<PublisherSummaryVm>>;

/*
 * Paged title listing: the response wraps a PagedResult of TitleSummaryVm.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListTitlesRequestDto : BaseRequestDto<ListTitlesViewModel>;

public class ListTitlesResponseDto : BaseResponseDto<PagedResult<TitleSummaryVm>>;

/*
 * Paged author directory listing: the response wraps a PagedResult of AuthorDirectoryEntryVm.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListAuthorsRequestDto : BaseRequestDto<ListAuthorsViewModel>;

public class ListAuthorsResponseDto : BaseResponseDto<PagedResult<AuthorDirectoryEntryVm>>;

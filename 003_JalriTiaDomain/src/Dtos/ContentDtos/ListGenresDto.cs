/*
 * Genre listing, which takes an empty query model and returns a list of GenreVm.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListGenresViewModel;

public class ListGenresRequestDto : BaseRequestDto<ListGenresViewModel>;

public class ListGenresResponseDto : BaseResponseDto<List<GenreVm>>;

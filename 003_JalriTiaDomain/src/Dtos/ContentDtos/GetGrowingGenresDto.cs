/*
 * Growing-genres request, whose Take sets how many genres to return and defaults to 10; the
 * response is a list of GenreVm.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetGrowingGenresViewModel
{
    public int Take { get; set; } = 10;
}

public class GetGrowingGenresRequestDto : BaseRequestDto<GetGrowingGenresViewModel>;

public class GetGrowingGenresResponseDto : BaseResponseDto<List<GenreVm>>;

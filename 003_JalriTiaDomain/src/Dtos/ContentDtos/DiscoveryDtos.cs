/*
 * Ranked discovery lists of titles and authors, both requested with the same metric, day-window
 * and count parameters.
 */
using JalriTia.Domain.Models.BaseModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
    public class GetDiscoveryTitlesRequestDto : BaseRequestDto<GetDiscoveryTitlesViewModel> { }
    public class GetDiscoveryTitlesResponseDto : BaseResponseDto<List<TitleSummaryVm>> { }

    public class GetDiscoveryTitlesViewModel
    {
        /// <summary>
        /// Defaults fill all three fields, so an untouched view model asks for "Popular" over 90
        /// days with 10 results.
        /// </summary>
        [Required] public string Metric { get; set; } = "Popular";
        public int WindowDays { get; set; } = 90;
        public int Take { get; set; } = 10;
    }

    public class GetDiscoveryAuthorsRequestDto : BaseRequestDto<GetDiscoveryAuthorsViewModel> { }
    public class GetDiscoveryAuthorsResponseDto : BaseResponseDto<List<AuthorSummaryVm>> { }
}

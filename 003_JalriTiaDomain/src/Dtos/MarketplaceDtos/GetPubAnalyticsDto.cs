/*
 * Requests publisher analytics by PublisherByIdViewModel and returns a PublisherAnalyticsVm of
 * title counts, pending and active earnings, an optional average rating and a list of top titles
 * by net earnings.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class GetPublisherAnalyticsRequestDto : BaseRequestDto<PublisherByIdViewModel>
    {
        public GetPublisherAnalyticsRequestDto() : base() { }
    }

    public class GetPublisherAnalyticsResponseDto : BaseResponseDto<PublisherAnalyticsVm>
    {
        public GetPublisherAnalyticsResponseDto() : base() { }
    }

    public class PublisherAnalyticsVm
    {
        public int TotalTitles { get; set; }
        public int PublishedTitles { get; set; }
        public decimal PendingEarnings { get; set; }
        public decimal ActiveEarnings { get; set; }
        /// <summary>
        /// Nullable, so having no rating can be told apart from a rating of 0.
        /// </summary>
        public double? AverageRating { get; set; }
        /// <summary>
        /// Starts empty, so the list is not null unless set so.
        /// </summary>
        public List<TopEarningTitleVm> TopTitlesByEarnings { get; set; } = new();
    }

    public class TopEarningTitleVm
    {
        public long TitleId { get; set; }
        public string TitleName { get; set; } = string.Empty;
        public decimal NetEarnings { get; set; }
    }
}

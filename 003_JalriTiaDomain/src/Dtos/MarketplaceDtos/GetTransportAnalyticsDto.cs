/*
 * Requests transporter analytics through TransporterByIdViewModel and returns the same
 * FulfillmentAnalyticsVm payload type the press analytics response uses.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class GetTransportAnalyticsRequestDto : BaseRequestDto<TransporterByIdViewModel>
    {
        public GetTransportAnalyticsRequestDto() : base() { }
    }

    public class GetTransportAnalyticsResponseDto : BaseResponseDto<FulfillmentAnalyticsVm>
    {
        public GetTransportAnalyticsResponseDto() : base() { }
    }
}

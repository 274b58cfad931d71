/*
 * Requests press analytics by press id through PressByIdViewModel and returns a
 * FulfillmentAnalyticsVm, the same payload type the transport analytics response uses.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class GetPressAnalyticsRequestDto : BaseRequestDto<PressByIdViewModel>
    {
        public GetPressAnalyticsRequestDto() : base() { }
    }

    public class GetPressAnalyticsResponseDto : BaseResponseDto<FulfillmentAnalyticsVm>
    {
        public GetPressAnalyticsResponseDto() : base() { }
    }
}

/*
 * Lists open disputes: the request reuses UserByIdViewModel, and each returned OpenDisputeVm ties
 * a dispute to its order, reader, edition, type and order status, with a list of
 * FulfillmentImageVm evidence.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The Dispute Row VM
    public class OpenDisputeVm
    {
        public long DisputeId { get; set; }
        public long OrderId { get; set; }
        public long ReaderUserId { get; set; }
        public long EditionId { get; set; }
        public string Type { get; set; } = string.Empty;
        public string OrderStatus { get; set; } = string.Empty;
        /// <summary>
        /// Starts as an empty list, so it is never null unless set to null.
        /// </summary>
        public List<FulfillmentImageVm> Evidence { get; set; } = new List<FulfillmentImageVm>();
    }

    // 2. The Request Payload Container
    public class GetOpenDisputesRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        public GetOpenDisputesRequestDto() : base() { }
    }

    // 3. The Response Wrapper
    public class GetOpenDisputesResponseDto : BaseResponseDto<List<OpenDisputeVm>>
    {
        public GetOpenDisputesResponseDto() : base() { }
    }
}

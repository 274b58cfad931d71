/*
 * Lists handover batches for a press: each HandoverBatchVm names its transporter, creation time
 * and the ids of orders scanned into it.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class HandoverBatchVm
    {
        public long Id { get; set; }
        public long TransporterId { get; set; }
        public string TransporterName { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        /// <summary>
        /// Starts as an empty list, so a batch with no scanned orders is not null.
        /// </summary>
        public List<long> ScannedOrderIds { get; set; } = new List<long>();
    }

    /// <summary>
    /// Also serves as the input type of GetPressAnalyticsRequestDto.
    /// </summary>
    public class PressByIdViewModel
    {
        [Required]
        public long PressId { get; set; }
    }

    public class ListMyHandoverBatchesRequestDto : BaseRequestDto<PressByIdViewModel>
    {
        public ListMyHandoverBatchesRequestDto() : base() { }
    }

    public class ListMyHandoverBatchesResponseDto : BaseResponseDto<List<HandoverBatchVm>>
    {
        public ListMyHandoverBatchesResponseDto() : base() { }
    }
}

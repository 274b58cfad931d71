/*
 * Scans one order into a handover batch by the two ids, answered with a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class ScanOrderIntoBatchViewModel
    {
        /// <summary>
        /// Both ids are longs, so 0 passes [Required]; nothing in this type checks that the batch
        /// or the order exists.
        /// </summary>
        [Required]
        public long HandoverBatchId { get; set; }

        [Required]
        public long OrderId { get; set; }
    }

    public class ScanOrderIntoBatchRequestDto : BaseRequestDto<ScanOrderIntoBatchViewModel>
    {
        public ScanOrderIntoBatchRequestDto() : base() { }
    }

    public class ScanOrderIntoBatchResponseDto : BaseResponseDto<StringPayload>
    {
        public ScanOrderIntoBatchResponseDto() : base() { }
    }
}

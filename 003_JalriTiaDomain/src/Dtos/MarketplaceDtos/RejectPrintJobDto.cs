/*
 * Carries an order id and a reason for rejecting a print job, answered with a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class RejectPrintJobViewModel
    {
        [Required]
        public long OrderId { get; set; }

        /// <summary>
        /// A blank or whitespace-only reason fails [Required], so a reason must be sent.
        /// </summary>
        [Required]
        public string Reason { get; set; } = string.Empty;
    }

    public class RejectPrintJobRequestDto : BaseRequestDto<RejectPrintJobViewModel>
    {
        public RejectPrintJobRequestDto() : base() { }
    }

    public class RejectPrintJobResponseDto : BaseResponseDto<StringPayload>
    {
        public RejectPrintJobResponseDto() : base() { }
    }
}

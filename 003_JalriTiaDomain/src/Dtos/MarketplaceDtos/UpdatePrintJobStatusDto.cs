/*
 * Carries an order id and a new print-job status string, answered with a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class UpdatePrintJobStatusViewModel
    {
        [Required]
        public long OrderId { get; set; }

        /// <summary>
        /// Any non-blank string passes [Required]; the allowed statuses are not listed in this
        /// type.
        /// </summary>
        [Required]
        public string Status { get; set; } = string.Empty;
    }

    public class UpdatePrintJobStatusRequestDto : BaseRequestDto<UpdatePrintJobStatusViewModel>
    {
        public UpdatePrintJobStatusRequestDto() : base() { }
    }

    public class UpdatePrintJobStatusResponseDto : BaseResponseDto<StringPayload>
    {
        public UpdatePrintJobStatusResponseDto() : base() { }
    }
}

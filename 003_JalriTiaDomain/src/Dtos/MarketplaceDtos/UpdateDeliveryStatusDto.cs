/*
 * Carries an order id and a new delivery status string, answered with a StringPayload message.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class UpdateDeliveryStatusViewModel
    {
        [Required]
        public long OrderId { get; set; }

        /// <summary>
        /// Free text; [Required] only rules out blank values, not unknown statuses.
        /// </summary>
        [Required]
        public string Status { get; set; } = string.Empty;
    }

    public class UpdateDeliveryStatusRequestDto : BaseRequestDto<UpdateDeliveryStatusViewModel>
    {
        public UpdateDeliveryStatusRequestDto() : base() { }
    }

    public class UpdateDeliveryStatusResponseDto : BaseResponseDto<StringPayload>
    {
        public UpdateDeliveryStatusResponseDto() : base() { }
    }
}

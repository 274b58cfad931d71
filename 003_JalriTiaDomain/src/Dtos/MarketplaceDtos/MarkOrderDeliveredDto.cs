/*
 * Carries an order id to mark that order delivered, answered with a StringPayload message.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class MarkDeliveredViewModel
    {
        /// <summary>
        /// A long cannot be null, so [Required] passes for any value, 0 included.
        /// </summary>
        [Required]
        public long OrderId { get; set; }
    }

    public class MarkDeliveredRequestDto : BaseRequestDto<MarkDeliveredViewModel>
    {
        public MarkDeliveredRequestDto() : base() { }
    }

    public class MarkDeliveredResponseDto : BaseResponseDto<StringPayload>
    {
        public MarkDeliveredResponseDto() : base() { }
    }
}

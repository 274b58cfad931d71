/*
 * Names a press and a transporter to open a handover batch; the response is an IDPayload rather
 * than a message.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class CreateHandoverBatchViewModel
    {
        /// <summary>
        /// [Required] on a long never fails because a long cannot be null, so ids of 0 pass this
        /// check.
        /// </summary>
        [Required]
        public long PressId { get; set; }

        [Required]
        public long TransporterId { get; set; }
    }

    public class CreateHandoverBatchRequestDto : BaseRequestDto<CreateHandoverBatchViewModel>
    {
        public CreateHandoverBatchRequestDto() : base() { }
    }

    public class CreateHandoverBatchResponseDto : BaseResponseDto<IDPayload>
    {
        public CreateHandoverBatchResponseDto() : base() { }
    }
}

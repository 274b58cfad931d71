/*
 * Defines the order-id input, a request that wraps it for accepting a print job, and a
 * StringPayload response; ConfirmReceiptFromPressRequestDto reuses OrderByIdViewModel as its input
 * too.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class OrderByIdViewModel
    {
        [Required]
        public long OrderId { get; set; }
    }

    public class AcceptPrintJobRequestDto : BaseRequestDto<OrderByIdViewModel>
    {
        public AcceptPrintJobRequestDto() : base() { }
    }

    public class AcceptPrintJobResponseDto : BaseResponseDto<StringPayload>
    {
        public AcceptPrintJobResponseDto() : base() { }
    }
}

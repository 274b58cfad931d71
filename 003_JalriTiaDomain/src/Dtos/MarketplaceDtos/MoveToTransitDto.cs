/*
 * Defines the receipt-from-press request, which reuses OrderByIdViewModel as its input, and its
 * StringPayload response.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class ConfirmReceiptFromPressRequestDto : BaseRequestDto<OrderByIdViewModel>
    {
        public ConfirmReceiptFromPressRequestDto() : base() { }
    }

    public class ConfirmReceiptFromPressResponseDto : BaseResponseDto<StringPayload>
    {
        public ConfirmReceiptFromPressResponseDto() : base() { }
    }
}

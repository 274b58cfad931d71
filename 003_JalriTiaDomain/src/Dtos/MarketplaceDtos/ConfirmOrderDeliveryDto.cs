/*
 * Carries an order id and an optional image with its MIME type for delivery confirmation, answered
 * by a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class ConfirmDeliveryViewModel
    {
        [Required]
        public long OrderId { get; set; }

        /// <summary>
        /// Both image fields are nullable, so a request may omit the image; nothing in this type
        /// ties MimeType to ImageBytes.
        /// </summary>
        public byte[]? ImageBytes { get; set; }
        public string? MimeType { get; set; }
    }

    public class ConfirmDeliveryRequestDto : BaseRequestDto<ConfirmDeliveryViewModel>
    {
        public ConfirmDeliveryRequestDto() : base() { }
    }

    public class ConfirmDeliveryResponseDto : BaseResponseDto<StringPayload>
    {
        public ConfirmDeliveryResponseDto() : base() { }
    }
}

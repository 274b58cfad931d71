/*
 * Carries an objection to a delivery: an order id, a required dispute type and optional detail
 * text, answered with an IDPayload instead of a message.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The View Model Payload
    public class ObjectToDeliveryViewModel
    {
        [Required]
        public long OrderId { get; set; }

        [Required]
        public string DisputeType { get; set; } = string.Empty;

        /// <summary>
        /// Nullable and without a validation attribute, so detail may be left out.
        /// </summary>
        public string? Detail { get; set; }
    }

    // 2. The Request DTO Container
    public class ObjectToDeliveryRequestDto : BaseRequestDto<ObjectToDeliveryViewModel>
    {
        public ObjectToDeliveryRequestDto() : base() { }
    }

    // 3. The Response DTO Container
    public class ObjectToDeliveryResponseDto : BaseResponseDto<IDPayload>
    {
        public ObjectToDeliveryResponseDto() : base() { }
    }
}

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.PartnerDtos
{
    /// <summary>
    /// The View Model payload for deleting a webhook registration.
    /// </summary>
    public class RemovePartnerWebhookViewModel
    {
        [Required]
        public long WebhookId { get; set; }
    }

    /// <summary>
    /// The specific Request Container for Removing a Webhook.
    /// </summary>
    public class RemovePartnerWebhookRequestDto : BaseRequestDto<RemovePartnerWebhookViewModel>
    {
        public RemovePartnerWebhookRequestDto() : base() { }
    }

    /// <summary>
    /// The specific Response Container, constraining the payload to a StringPayload confirmation message.
    /// </summary>
    public class RemovePartnerWebhookResponseDto : BaseResponseDto<StringPayload>
    {
        public RemovePartnerWebhookResponseDto() : base() { }
    }
}

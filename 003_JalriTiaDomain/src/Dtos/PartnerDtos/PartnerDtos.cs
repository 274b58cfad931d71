/*
 * Request and response envelopes with their payloads for partner API credentials and webhooks.
 * Each request wraps a view model in BaseRequestDto, and each response wraps its result in
 * BaseResponseDto. A partner is named by a PartnerId together with a PartnerType string. Rotating
 * a credential reuses the revoke view model, so it takes only a CredentialId, and it answers with
 * the same issued-credential payload as first issuance. Webhook registration returns the signing
 * secret alongside the new id.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.PartnerDtos;

public class IssuePartnerCredentialRequestDto : BaseRequestDto<IssuePartnerCredentialViewModel>;

public class IssuePartnerCredentialResponseDto : BaseResponseDto<PartnerCredentialIssuedVm>;

public class GetMyPartnerCredentialsRequestDto : BaseRequestDto<GetMyPartnerCredentialsViewModel>;

public class GetMyPartnerCredentialsResponseDto : BaseResponseDto<List<PartnerCredentialSummaryVm>>;

public class RevokePartnerCredentialRequestDto : BaseRequestDto<RevokePartnerCredentialViewModel>;

public class RevokePartnerCredentialResponseDto : BaseResponseDto<StringPayload>;

public class RotatePartnerCredentialRequestDto : BaseRequestDto<RevokePartnerCredentialViewModel>;

public class RotatePartnerCredentialResponseDto : BaseResponseDto<PartnerCredentialIssuedVm>;

public class RegisterPartnerWebhookRequestDto : BaseRequestDto<RegisterPartnerWebhookViewModel>;

public class RegisterPartnerWebhookResponseDto : BaseResponseDto<PartnerWebhookRegisteredVm>;

public class GetMyPartnerWebhooksRequestDto : BaseRequestDto<GetMyPartnerWebhooksViewModel>;

public class GetMyPartnerWebhooksResponseDto : BaseResponseDto<List<PartnerWebhookSummaryVm>>;

public class IssuePartnerCredentialViewModel
{
    /// <summary>
    /// [Required] does not reject a missing PartnerId: a long defaults to 0, which is not null.
    /// Only PartnerType's empty default actually fails validation when it is omitted.
    /// </summary>
    [Required] public long PartnerId { get; set; }
    [Required] public string PartnerType { get; set; } = string.Empty;
    /// <summary>
    /// Scopes is optional and kept as one unparsed string, so its format is not checked here;
    /// IsSandbox defaults to false.
    /// </summary>
    public string Scopes { get; set; } = string.Empty;
    public bool IsSandbox { get; set; }
}

public class GetMyPartnerCredentialsViewModel
{
    [Required] public long PartnerId { get; set; }
    [Required] public string PartnerType { get; set; } = string.Empty;
}

public class PartnerCredentialSummaryVm
{
    public long CredentialId { get; set; }
    public string Scopes { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public bool IsSandbox { get; set; }
    /// <summary>
    /// IsActive is its own flag beside the nullable RevokedAt, so this type does not derive one
    /// from the other.
    /// </summary>
    public int Version { get; set; }
    public DateTime IssuedAt { get; set; }
    public DateTime? RevokedAt { get; set; }
}

public class RevokePartnerCredentialViewModel
{
    [Required] public long CredentialId { get; set; }
}

public class RegisterPartnerWebhookViewModel
{
    [Required] public long PartnerId { get; set; }
    [Required] public string PartnerType { get; set; } = string.Empty;
    [Required][Url] public string WebhookUrl { get; set; } = string.Empty;
    /// <summary>Comma-separated event names, e.g. "BookPublished,GrantCreditsToUser".</summary>
    [Required] public string EventTypes { get; set; } = string.Empty;
    public bool IsSandbox { get; set; }
}

public class PartnerWebhookRegisteredVm
{
    public long WebhookId { get; set; }
    /// <summary>Shown once at registration — use it to verify the signature header on incoming deliveries.</summary>
    public string SigningSecret { get; set; } = string.Empty;
}

public class GetMyPartnerWebhooksViewModel
{
    [Required] public long PartnerId { get; set; }
    [Required] public string PartnerType { get; set; } = string.Empty;
}

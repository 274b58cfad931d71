/*
 * Request and response envelopes with payloads for paying out creator and publisher balances:
 * self-service and admin-triggered payouts, automatic payout runs, payout destinations, trusted
 * contacts and payout history. A recipient is named by a RecipientId paired with a RecipientType
 * string. Several requests carry only a UserByIdViewModel, and the admin history request reuses
 * the self-service history view model. Changing a destination carries an OtpCode, and a separate
 * envelope exists for requesting that OTP.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.PayoutDtos;

public class RequestPayoutRequestDto : BaseRequestDto<RequestPayoutViewModel>;

public class RequestPayoutResponseDto : BaseResponseDto<PayoutResultVm>;

public class SetPayoutDestinationRequestDto : BaseRequestDto<SetPayoutDestinationViewModel>;

public class SetPayoutDestinationResponseDto : BaseResponseDto<StringPayload>;

public class RequestSetPayoutDestinationOtpRequestDto : BaseRequestDto<UserByIdViewModel>;

public class RequestSetPayoutDestinationOtpResponseDto : BaseResponseDto<StringPayload>;

/// <summary>
/// Admin triggering reuses the self-service RequestPayoutViewModel, so any field added there
/// applies to both paths.
/// </summary>
public class AdminTriggerPayoutRequestDto : BaseRequestDto<RequestPayoutViewModel>;

public class AdminTriggerPayoutResponseDto : BaseResponseDto<PayoutResultVm>;

public class RunEligibleAutoPayoutsRequestDto : BaseRequestDto<UserByIdViewModel>;

public class RunEligibleAutoPayoutsResponseDto : BaseResponseDto<List<PayoutResultVm>>;

public class GetAllPayoutsRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetAllPayoutsResponseDto : BaseResponseDto<List<AdminPayoutLineVm>>;

public class SetAuthorTrustedContactRequestDto : BaseRequestDto<SetAuthorTrustedContactViewModel>;

public class SetAuthorTrustedContactResponseDto : BaseResponseDto<StringPayload>;

public class GetAuthorTrustedContactRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetAuthorTrustedContactResponseDto : BaseResponseDto<AuthorTrustedContactVm>;

public class GetMyPayoutHistoryRequestDto : BaseRequestDto<GetMyPayoutHistoryViewModel>;

public class GetMyPayoutHistoryResponseDto : BaseResponseDto<PayoutHistoryVm>;

public class AdminGetPayoutHistoryRequestDto : BaseRequestDto<GetMyPayoutHistoryViewModel>;

public class AdminGetPayoutHistoryResponseDto : BaseResponseDto<PayoutHistoryVm>;

public class GetMyPayoutHistoryViewModel
{
    /// <summary>
    /// As elsewhere, [Required] on a long accepts 0; only the string fields reject an omitted
    /// value.
    /// </summary>
    [Required] public long RecipientId { get; set; }
    [Required] public string RecipientType { get; set; } = string.Empty;
}

public class RequestPayoutViewModel
{
    /// <summary>The specific creator or publisher ID — determines what balance is paid out.</summary>
    [Required] public long RecipientId { get; set; }
    [Required] public string RecipientType { get; set; } = string.Empty;
}

public class SetPayoutDestinationViewModel
{
    [Required] public long RecipientId { get; set; }
    [Required] public string RecipientType { get; set; } = string.Empty;
    /// <summary>
    /// Method is a free string; the values in the trailing comment are not enforced by any
    /// attribute.
    /// </summary>
    [Required] public string Method { get; set; } = string.Empty; // BankAccount | MobileMoney | Crypto
    [Required] public string Currency { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true, so a client that omits the flag opts in to automatic payouts.
    /// </summary>
    public bool AutoPayoutAccepted { get; set; } = true;

    /// <summary>OTP issued to the user&apos;s primary email — required to change payout details.</summary>
    [Required] public string OtpCode { get; set; } = string.Empty;

    // One set of fields per method — only the relevant set is required.
    public string? BankAccountNumber { get; set; }
    /// <summary>
    /// BankCode pairs with BankAccountNumber. Like every per-method field here it has no validation
    /// attribute, so this type alone does not enforce that the set matching Method is present.
    /// </summary>
    public string? BankCode { get; set; }

    public string? MobileMoneyMsisdn { get; set; }
    public string? MobileMoneyNetwork { get; set; }
    public string? MobileMoneyCountry { get; set; }

    public string? CryptoNetwork { get; set; }
    public string? CryptoAddress { get; set; }
    public string? CryptoFirstName { get; set; }
    public string? CryptoLastName { get; set; }
}

/// <summary>
/// Current available balance and the full payout history.
/// </summary>
public class PayoutHistoryVm
{
    public decimal AvailableBalance { get; set; }
    /// <summary>
    /// Initialised to an empty list, so a new instance never exposes a null Payouts.
    /// </summary>
    public List<PayoutHistoryLineVm> Payouts { get; set; } = new();
}

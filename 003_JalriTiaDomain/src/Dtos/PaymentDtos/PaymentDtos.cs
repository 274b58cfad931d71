using JalriTia.Domain.Dtos.UserManagementDtos;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace JalriTia.Domain.Dtos.PaymentDtos;

public class InitiateBookPurchaseRequestDto : BaseRequestDto<InitiateBookPurchaseViewModel>
{
}

public class InitiateCartCheckoutRequestDto : BaseRequestDto<InitiateCartCheckoutViewModel>
{
}

public class InitiateReaderSubscriptionRequestDto : BaseRequestDto<InitiateReaderSubscriptionViewModel>
{
}

public class InitiateCoinPurchaseRequestDto : BaseRequestDto<InitiateCoinPurchaseViewModel>
{
}

public class InitiateIsbnRequestPaymentRequestDto : BaseRequestDto<InitiateIsbnRequestPaymentViewModel>
{
}

public class InitiateBookPurchaseResponseDto : BaseResponseDto<InitiateBookPurchaseResultVm>
{
}

public class InitiateCartCheckoutResponseDto : BaseResponseDto<InitiateCartCheckoutResultVm>
{
}

public class InitiateReaderSubscriptionResponseDto : BaseResponseDto<InitiateReaderSubscriptionResultVm>
{
}

public class InitiateCoinPurchaseResponseDto : BaseResponseDto<InitiateCoinPurchaseResultVm>
{
}

public class InitiateIsbnRequestPaymentResponseDto : BaseResponseDto<InitiateIsbnRequestPaymentResultVm>
{
}

public class GetPaymentStatusResponseDto : BaseResponseDto<PaymentStatusVm>
{
}

public class VerifyStoreCoinPurchaseRequestDto : BaseRequestDto<VerifyStoreCoinPurchaseViewModel>
{
}

public class VerifyStoreCoinPurchaseResponseDto : BaseResponseDto<VerifyStoreCoinPurchaseResultVm>
{
}

public class PaymentStatusVm
{
    public string Status { get; set; } = string.Empty;
}

public class InitiateBookPurchaseViewModel
{
    public string Currency { get; set; } = "NGN";

    [Required]
    public long EditionId { get; set; }
}

public class InitiateCartCheckoutViewModel
{
    [Required]
    public string Currency { get; set; } = "NGN";
}

public class InitiateReaderSubscriptionViewModel
{
    [Required]
    public string Currency { get; set; } = "NGN";

    public string Tier { get; set; } = "Reader";

    /// <summary>
    /// Reader (and base AI) grants: "Monthly" or "Yearly". HigherAi ignores this and
    /// always grants 30 days at the weekly rate.
    /// </summary>
    public string? Plan { get; set; }

    /// <summary>
    /// CreatorPro / higher AI only, optional: "Creator" or "Publisher". Binds the grant
    /// to a specific business. Omit for user-wide (account-level) subscriptions.
    /// </summary>
    public string? BusinessType { get; set; }

    /// <summary>The CreatorId or PublisherId when BusinessType is set.</summary>
    public long? BusinessId { get; set; }

    /// <summary>Where the payment was started from — drives where Paystack's return redirects to and which frontend the success/failure pages link back to. Desktop when absent (backward-compatible for existing mobile clients).</summary>
    public PaymentReturnSite ReturnSite { get; set; }
}

public class InitiateBookPurchaseResultVm
{
    public string CheckoutUrl { get; set; } = string.Empty;
    public string TxRef { get; set; } = string.Empty;
    public bool AlreadyGranted { get; set; }
}

public class InitiateCartCheckoutResultVm
{
    public string CheckoutUrl { get; set; } = string.Empty;
    public string TxRef { get; set; } = string.Empty;
}

public class InitiateReaderSubscriptionResultVm
{
    public string CheckoutUrl { get; set; } = string.Empty;
    public string TxRef { get; set; } = string.Empty;
}

public class InitiateCoinPurchaseViewModel
{
    [Required]
    public string Currency { get; set; } = "NGN";

    /// <summary>How many coins the user wants to buy. The frontend shows this as a number input.</summary>
    [Required]
    [Range(1, int.MaxValue, ErrorMessage = "Enter how many coins you want to buy")]
    public int Coins { get; set; }

    /// <summary>Where the payment was started from — drives where Paystack's return redirects to and which frontend the success/failure pages link back to. Desktop when absent (backward-compatible for existing mobile clients).</summary>
    public PaymentReturnSite ReturnSite { get; set; }
}

public class InitiateCoinPurchaseResultVm
{
    public string CheckoutUrl { get; set; } = string.Empty;

    /// <summary>The Paystack reference — frontends pass this to the payment-status route to poll whether the purchase has been processed yet.</summary>
    public string TxRef { get; set; } = string.Empty;
}

public class VerifyStoreCoinPurchaseViewModel
{
    [Required]
    public string ProductId { get; set; } = string.Empty;

    [Required]
    public string PurchaseToken { get; set; } = string.Empty;
}

public class VerifyStoreCoinPurchaseResultVm
{
    public int CoinsCredited { get; set; }
}

public class InitiateIsbnRequestPaymentViewModel
{
    [Required]
    public string Currency { get; set; } = "NGN";

    [Required]
    public long EditionId { get; set; }

    public long? PhysicalEditionId { get; set; }

    [StringLength(1000)]
    public string? Notes { get; set; }
}

public class InitiateIsbnRequestPaymentResultVm
{
    public string CheckoutUrl { get; set; } = string.Empty;

    /// <summary>The Paystack reference — frontends pass this to the payment-status route to poll whether the ISBN request has been recorded yet.</summary>
    public string TxRef { get; set; } = string.Empty;
}

/*
 * Request and response envelopes with payloads for subscriptions: AI and reader pricing, the
 * caller's and a business's status, admin listing of grants, coin-bought subscriptions that can be
 * gifted, app-store purchase verification and a Microsoft service ticket. Every request wraps a
 * view model in BaseRequestDto, and every response wraps its result in BaseResponseDto. Tiers,
 * plans and business types travel as strings, so the accepted values are not fixed by these types.
 * Status is reported per tier as an active flag beside a nullable access-until date.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace JalriTia.Domain.Dtos.SubscriptionDtos;

public class GetAiSubscriptionPricingRequestDto : BaseRequestDto<UserByIdViewModel>;
public class GetReaderSubscriptionPricingRequestDto : BaseRequestDto<UserByIdViewModel>;
public class GetBusinessSubscriptionStatusRequestDto : BaseRequestDto<GetBusinessSubscriptionStatusViewModel>;
public class GetMySubscriptionStatusRequestDto : BaseRequestDto<UserByIdViewModel>;
public class AdminListSubscriptionGrantsRequestDto : BaseRequestDto<AdminListSubscriptionGrantsViewModel>;
/// <summary>
/// The service ticket is requested with only a UserByIdViewModel and comes back as a single string
/// in MicrosoftServiceTicketVm.
/// </summary>
public class GetMicrosoftServiceTicketRequestDto : BaseRequestDto<UserByIdViewModel>;

public class PurchaseCoinSubscriptionRequestDto : BaseRequestDto<PurchaseCoinSubscriptionViewModel>;
public class VerifyStorePurchaseRequestDto : BaseRequestDto<VerifyStorePurchaseViewModel>;

public class GetAiSubscriptionPricingResponseDto : BaseResponseDto<AiSubscriptionPricingVm>;
public class GetReaderSubscriptionPricingResponseDto : BaseResponseDto<ReaderSubscriptionPricingVm>;
public class GetBusinessSubscriptionStatusResponseDto : BaseResponseDto<BusinessSubscriptionStatusVm>;
public class GetMySubscriptionStatusResponseDto : BaseResponseDto<SubscriptionStatusVm>;
public class AdminListSubscriptionGrantsResponseDto : BaseResponseDto<AdminUserSubscriptionsVm>;
public class GetMicrosoftServiceTicketResponseDto : BaseResponseDto<MicrosoftServiceTicketVm>;

public class PurchaseCoinSubscriptionResponseDto : BaseResponseDto<PurchaseCoinSubscriptionResultVm>;
public class VerifyStorePurchaseResponseDto : BaseResponseDto<VerifyStorePurchaseResultVm>;

public class AiSubscriptionPricingVm
{
    public int BaseAiPriceCoins { get; set; }
    public int HigherAiPriceCoins { get; set; }
    /// <summary>
    /// Prices are whole coins, and one PeriodDays value covers both AI tiers, unlike reader
    /// pricing, which has separate monthly and yearly periods.
    /// </summary>
    public int PeriodDays { get; set; }
}

public class MicrosoftServiceTicketVm
{
    public string ServiceTicket { get; set; } = string.Empty;
}

public class SubscriptionStatusVm
{
    public bool BaseAiActive { get; set; }
    public DateTime? BaseAiAccessUntil { get; set; }
    public bool HigherAiActive { get; set; }
    public DateTime? HigherAiAccessUntil { get; set; }
    public bool ReaderActive { get; set; }
    public DateTime? ReaderAccessUntil { get; set; }
    public bool CreatorProActive { get; set; }
    public DateTime? CreatorProAccessUntil { get; set; }
}

/// <summary>
/// CheckoutUrl and AccessUntil are both nullable and Status is a plain string, so a result may
/// carry either, both or neither.
/// </summary>
public class AdminApplySubscriptionResultVm
{
    public long GrantId { get; set; }
    public DateTime? AccessUntil { get; set; }
    public string? CheckoutUrl { get; set; }
    public string Status { get; set; } = string.Empty;
}

public class AdminUserSubscriptionsVm
{
    public long UserId { get; set; }
    public string Username { get; set; } = string.Empty;
    /// <summary>
    /// Status and both lists start non-null, so an admin view with no grants or businesses
    /// serializes with empty collections rather than nulls.
    /// </summary>
    public SubscriptionStatusVm Status { get; set; } = new();
    public List<AdminSubscriptionGrantVm> Grants { get; set; } = new();
    public List<AdminUserBusinessVm> Businesses { get; set; } = new();
}

public class AdminUserBusinessVm
{
    public long BusinessId { get; set; }
    public string BusinessType { get; set; } = string.Empty;
}

public class AdminSubscriptionGrantVm
{
    public long Id { get; set; }
    public long AdminUserId { get; set; }
    public string AdminName { get; set; } = string.Empty!;
    public string Tier { get; set; } = string.Empty;
    public string? Plan { get; set; }
    public string? BusinessType { get; set; }
    public long? BusinessId { get; set; }
    public string PaymentMethod { get; set; } = string.Empty;
    public int PeriodDays { get; set; }
    /// <summary>
    /// Price is a decimal, while the pricing payloads in this file use int coin amounts.
    /// </summary>
    public decimal Price { get; set; }
    public string Status { get; set; } = string.Empty;
    public DateTime? AccessUntil { get; set; }
    public string Reason { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

public class AdminListSubscriptionGrantsViewModel
{
    /// <summary>
    /// A TargetUserId of 0 still passes [Required], since a long is never null.
    /// </summary>
    [Required]
    public long TargetUserId { get; set; }
}

public class ReaderSubscriptionPricingVm
{
    public int MonthlyPriceCoins { get; set; }
    public int YearlyPriceCoins { get; set; }
    public int MonthlyPeriodDays { get; set; }
    public int YearlyPeriodDays { get; set; }
}

public class BusinessSubscriptionStatusVm
{
    public bool CreatorProActive { get; set; }
    public DateTime? CreatorProAccessUntil { get; set; }
}

public class GetBusinessSubscriptionStatusViewModel
{
    /// <summary>
    /// The business id (e.g. CreatorId or PublisherId) OR the target user's id.
    /// For CreatorPro checks, pass UserId — it verifies by userId directly.
    /// </summary>
    [Required]
    public long BusinessId { get; set; }
    /// <summary>Same set as PurchaseCoinSubscriptionViewModel.BusinessType.</summary>
    [Required]
    public string BusinessType { get; set; } = string.Empty;
}

public class PurchaseCoinSubscriptionViewModel
{
    /// <summary>
    /// Tier's empty default fails [Required], so a tier must be named. BusinessType and BusinessId
    /// are optional, and nothing here requires them to be sent together.
    /// </summary>
    [Required]
    public string Tier { get; set; } = string.Empty;

    public string? BusinessType { get; set; }
    public long? BusinessId { get; set; }

    /// <summary>
    /// Thin layer for gifting: if set, the resolved recipient receives the subscription
    /// instead of the caller. Powered by the existing TargetUserId/TargetUsername logic.
    /// Omit to subscribe yourself.
    /// </summary>
    public string? GiftToUsername { get; set; }
}

public class PurchaseCoinSubscriptionResultVm
{
    public string Tier { get; set; } = string.Empty;
    public int CoinsSpent { get; set; }
    /// <summary>
    /// AccessUntil is non-nullable, so every result of this type carries an end date.
    /// </summary>
    public DateTime AccessUntil { get; set; }
    public int NewBalance { get; set; }
}

public class VerifyStorePurchaseViewModel
{
    /// <summary>
    /// Store has no [Required]; an omitted value deserializes to the enum's zero-valued member
    /// rather than failing validation.
    /// </summary>
    public StorePlatform Store { get; set; }

    [Required]
    public string SubscriptionId { get; set; } = string.Empty;

    [Required]
    public string PurchaseToken { get; set; } = string.Empty;
    /// <summary>
    /// BasePlanId is optional, unlike SubscriptionId and PurchaseToken, whose empty defaults fail
    /// [Required].
    /// </summary>
    public string? BasePlanId { get; set; }
}

public class VerifyStorePurchaseResultVm
{
    public string Tier { get; set; } = string.Empty;
    public DateTime AccessUntil { get; set; }
}

/*
 * Defines the coin-ledger shapes: admin coin grants gated by an OTP, ledger exclusions, paged
 * transaction lists for the caller or a chosen user, and platform balance and withdrawal. It also
 * covers the platform payout destination, single and bulk chapter unlocks, and gifts sent by
 * username or email and later claimed by token. Validation rules sit on the view models as data
 * annotations, and the DTO pairs at the end bind each operation to its payload. Coin counts and
 * balances are int throughout.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System;

namespace JalriTia.Domain.Dtos.LedgerDtos
{
	/// <summary>
	/// This OTP step needs only a user id, and AdminGrantCoinsViewModel.OtpCode later carries the
	/// code it leads to.
	/// </summary>
	public class RequestGrantCoinsOtpRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }

	public class RequestGrantCoinsOtpResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	public class AdminGrantCoinsViewModel
	{
		[Required]
		public long TargetUserId { get; set; }

		/// <summary>
		/// The range starts at 1, so zero is rejected as well as negative amounts. The upper bound
		/// is int.MaxValue because CoinAmount is an int.
		/// </summary>
		[Required]
		[Range(1, int.MaxValue, ErrorMessage = "Grant amount must be positive")]
		public int CoinAmount { get; set; }

		[Required(ErrorMessage = "A reason is required for every admin grant")]
		public string Reason { get; set; } = string.Empty;

		[Required(ErrorMessage = "An OTP code is required — call RequestGrantCoinsOtp first")]
		public string OtpCode { get; set; } = string.Empty;
	}

	public class ExcludeTransactionViewModel
	{
		[Required]
		public long TxnId { get; set; }

		[Required(ErrorMessage = "A reason is required for every ledger exclusion")]
		public string Reason { get; set; } = string.Empty;
	}

	public class AdminListUserTransactionsViewModel
	{
		/// <summary>
		/// The range starts at 1, so both 0, which an omitted id binds to, and negative ids fail
		/// validation.
		/// </summary>
		[Range(1, long.MaxValue)]
		public long TargetUserId { get; set; }

		[Range(1, int.MaxValue)]
		public int Page { get; set; } = 1;

		/// <summary>
		/// Pages start at 1 and default to 20 rows, capped at 100, the same limits as
		/// ListMyTransactionsViewModel.
		/// </summary>
		[Range(1, 100)]
		public int PageSize { get; set; } = 20;
	}

	public class AdminWithdrawFromPlatformViewModel
	{
		[Required]
		public int Amount { get; set; }
	}

	public class SetPlatformPayoutDestinationViewModel
	{
		[Required]
		public string Method { get; set; } = string.Empty;

		[Required]
		public string Currency { get; set; } = string.Empty;

		/// <summary>
		/// The bank, mobile money and crypto fields are all optional at the validation level.
		/// Method and Currency are the only required members.
		/// </summary>
		public string? BankAccountNumber { get; set; }
		public string? BankCode { get; set; }
		public string? MobileMoneyMsisdn { get; set; }
		public string? MobileMoneyNetwork { get; set; }
		public string? MobileMoneyCountry { get; set; }
		public string? CryptoNetwork { get; set; }
		public string? CryptoAddress { get; set; }
		public string? CryptoFirstName { get; set; }
		public string? CryptoLastName { get; set; }
	}

	public class ListMyTransactionsViewModel
	{
		[Range(1, int.MaxValue)]
		public int Page { get; set; } = 1;

		[Range(1, 100)]
		public int PageSize { get; set; } = 20;
	}

	public class UnlockWithCoinsViewModel
	{
		[Required]
		public long ChapterId { get; set; }
	}

	public class BulkUnlockWithCoinsViewModel
	{
		[Required]
		public long EditionId { get; set; }

		/// <summary>
		/// Nullable and carries no annotation, so a bulk unlock request may send only EditionId.
		/// </summary>
		public List<long>? ChapterIds { get; set; }
	}

	public class SendGiftViewModel
	{
		/// <summary>
		/// Exactly one of these two must be populated — the other must be
		/// null.
		/// </summary>
		public string? GiftToUsername { get; set; }

		/// <summary>
		/// Neither recipient field has a validation attribute, so the exactly-one rule in the
		/// summary above is not enforced by model binding.
		/// </summary>
		public string? GiftToEmail { get; set; }

		[Required]
		public int CoinAmount { get; set; }

		/// <summary>
		/// Like an admin grant, a gift needs an OTP code. RequestGiftOtpRequestDto is the matching
		/// request, keyed by user id.
		/// </summary>
		[Required]
		public string OtpCode { get; set; } = string.Empty;
	}

	public class ClaimGiftViewModel
	{
		[Required]
		public string ClaimToken { get; set; } = string.Empty;
	}

	/// <summary>
	/// Takes the same claim token as ClaimGiftViewModel, so a client can show a gift's preview
	/// before claiming it.
	/// </summary>
	public class GetGiftInvitePreviewViewModel
	{
		[Required]
		public string ClaimToken { get; set; } = string.Empty;
	}

	/// <summary>
	/// Returned by send-gift. Declares whether the transfer committed
	/// immediately or is still pending.
	/// </summary>
	public class SendGiftResultVm
	{
		public bool Completed { get; set; }

		/// <summary>
		/// Sender's balance after a committed gift. Zero (and ignored
		/// by the client) when <see cref="Completed"/> is false.
		/// </summary>
		public int NewSenderBalance { get; set; }
	}

	public class ClaimGiftResultVm
	{
		public int CoinAmount { get; set; }
		public int NewBalance { get; set; }
	}

	/// <summary>
	/// Rendered back to the claim page. <see cref="IsExpired"/> and
	/// <see cref="AlreadyClaimed"/> are separate flags so the client can
	/// render distinct copy — "this gift link has expired" vs.
	/// "this gift has already been claimed". Sender username only, never
	/// the sender's email.
	/// </summary>
	public class GiftInvitePreviewVm
	{
		public int CoinAmount { get; set; }
		public string SenderUsername { get; set; } = string.Empty;
		public bool IsExpired { get; set; }
		public bool AlreadyClaimed { get; set; }
	}

	public class BalanceVm
	{
		public int Balance { get; set; }
	}

	public class TransactionVm
	{
		public long TxnId { get; set; }
		public string TxnType { get; set; } = string.Empty;
		public int CoinAmount { get; set; }
		public string? SourceRefs { get; set; }
		public DateTime CreatedAt { get; set; }
		public string? Description { get; set; }
	}

	/// <summary>
	/// Holds the expected and actual signature strings side by side for one transaction, together
	/// with the user and the time of detection.
	/// </summary>
	public class IntegrityFlagVm
	{
		public long TxnId { get; set; }
		public long UserId { get; set; }
		public string ExpectedSignature { get; set; } = string.Empty;
		public string ActualSignature { get; set; } = string.Empty;
		public DateTime DetectedAt { get; set; }
	}

	public class PlatformLedgerSummaryVm
	{
		/// <summary>
		/// Total and withdrawable balances are reported separately, so they can differ.
		/// PlatformWithdrawalResultVm reports the withdrawable figure left after a withdrawal.
		/// </summary>
		public int TotalBalance { get; set; }
		public int WithdrawableBalance { get; set; }
		public List<TransactionVm> RecentTransactions { get; set; } = new List<TransactionVm>();
	}

	public class PlatformWithdrawalResultVm
	{
		public int AmountWithdrawn { get; set; }
		public int RemainingWithdrawableBalance { get; set; }
		public string Reference { get; set; } = string.Empty;
	}

	public class UnlockWithCoinsResultVm
	{
		public long ChapterId { get; set; }
		public int CoinsSpent { get; set; }
		public int NewBalance { get; set; }
		/// <summary>
		/// AlreadyOwned is a separate flag beside CoinsSpent and NewBalance, so one result shape
		/// covers both a fresh unlock and a chapter the caller already owns.
		/// </summary>
		public bool AlreadyOwned { get; set; }
	}

	public class BulkUnlockWithCoinsResultVm
	{
		public long EditionId { get; set; }
		/// <summary>
		/// Reports one bulk unlock as a whole: the group id, how many chapters were unlocked, the
		/// total coins spent and the resulting balance.
		/// </summary>
		public long BulkUnlockGroupId { get; set; }
		public int ChaptersUnlocked { get; set; }
		public int CoinsSpent { get; set; }
		public int NewBalance { get; set; }
	}

	/// <summary>
	/// Each operation gets its own named request and response type. Operations that share a
	/// payload, such as the several keyed by UserByIdViewModel, therefore still have distinct
	/// types.
	/// </summary>
	public class ExcludeTransactionRequestDto : BaseRequestDto<ExcludeTransactionViewModel> { }
	public class UnlockWithCoinsRequestDto : BaseRequestDto<UnlockWithCoinsViewModel> { }
	public class BulkUnlockWithCoinsRequestDto : BaseRequestDto<BulkUnlockWithCoinsViewModel> { }
	public class SendGiftRequestDto : BaseRequestDto<SendGiftViewModel> { }
	public class ClaimGiftRequestDto : BaseRequestDto<ClaimGiftViewModel> { }
	public class GetGiftInvitePreviewRequestDto : BaseRequestDto<GetGiftInvitePreviewViewModel> { }

	public class GetMyBalanceRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class ListMyTransactionsRequestDto : BaseRequestDto<ListMyTransactionsViewModel> { }
	public class AdminListUserTransactionsRequestDto : BaseRequestDto<AdminListUserTransactionsViewModel> { }
	public class GetIntegrityFlagsRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class GetPlatformLedgerSummaryRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class AdminWithdrawFromPlatformRequestDto : BaseRequestDto<AdminWithdrawFromPlatformViewModel> { }
	public class SetPlatformPayoutDestinationRequestDto : BaseRequestDto<SetPlatformPayoutDestinationViewModel> { }

	public class GetMyBalanceResponseDto : BaseResponseDto<BalanceVm> { }
	/// <summary>
	/// Both transaction listings return PagedResult&lt;TransactionVm&gt;, so the caller's own
	/// history and the admin per-user view share one row shape.
	/// </summary>
	public class ListMyTransactionsResponseDto : BaseResponseDto<JalriTia.Domain.ViewModels.ControllerModels.PagedResult<TransactionVm>> { }
	public class AdminListUserTransactionsResponseDto : BaseResponseDto<JalriTia.Domain.ViewModels.ControllerModels.PagedResult<TransactionVm>> { }
	public class GetIntegrityFlagsResponseDto : BaseResponseDto<List<IntegrityFlagVm>> { }
	public class GetPlatformLedgerSummaryResponseDto : BaseResponseDto<PlatformLedgerSummaryVm> { }
	public class AdminWithdrawFromPlatformResponseDto : BaseResponseDto<PlatformWithdrawalResultVm> { }
	public class SetPlatformPayoutDestinationResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }
	/// <summary>
	/// Excluding a transaction answers with a BalanceVm, the same shape that GetMyBalance returns.
	/// </summary>
	public class ExcludeTransactionResponseDto : BaseResponseDto<BalanceVm> { }
	public class UnlockWithCoinsResponseDto : BaseResponseDto<UnlockWithCoinsResultVm> { }
	public class BulkUnlockWithCoinsResponseDto : BaseResponseDto<BulkUnlockWithCoinsResultVm> { }
	public class SendGiftResponseDto : BaseResponseDto<SendGiftResultVm> { }
	public class RequestGiftOtpRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class RequestGiftOtpResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }
	public class ClaimGiftResponseDto : BaseResponseDto<ClaimGiftResultVm> { }
	public class GetGiftInvitePreviewResponseDto : BaseResponseDto<GiftInvitePreviewVm> { }
}

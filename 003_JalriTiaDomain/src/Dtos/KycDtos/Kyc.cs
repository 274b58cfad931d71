/*
 * Holds the two steps of identity verification. The start call is keyed by user id and returns a
 * reference id together with the app id, public key and widget id for the client-side widget. The
 * confirm call sends that reference id back and receives whether the user is verified, plus a
 * status string.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.KycDtos
{
	public class StartKycVerificationResultVm
	{
		public string ReferenceId { get; set; } = string.Empty;
		public string DojahAppId { get; set; } = string.Empty;
		public string DojahPublicKey { get; set; } = string.Empty;
		public string DojahWidgetId { get; set; } = string.Empty;
	}

	public class ConfirmKycVerificationViewModel
	{
		[Required]
		public string ReferenceId { get; set; } = string.Empty;
	}

	public class ConfirmKycVerificationResultVm
	{
		public bool IsVerified { get; set; }
		public string Status { get; set; } = string.Empty;
	}

	public class StartKycVerificationRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class StartKycVerificationResponseDto : BaseResponseDto<StartKycVerificationResultVm> { }

	public class ConfirmKycVerificationRequestDto : BaseRequestDto<ConfirmKycVerificationViewModel> { }
	public class ConfirmKycVerificationResponseDto : BaseResponseDto<ConfirmKycVerificationResultVm> { }
}

using System.Collections.Generic;
using System;

namespace JalriTia.Domain.Dtos.EarningsDtos
{
	public class GetMyEarningsRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }

	public class GetMyEarningsResponseDto : BaseResponseDto<AuthorEarningsSummaryVm> { }

	public class AuthorEarningLineVm
	{
		public long TitleId { get; set; }
		public string TitleName { get; set; } = string.Empty;
		public string SourceType { get; set; } = string.Empty;
		public decimal GrossAmount { get; set; }
		public decimal NetAmount { get; set; }
		/// <summary>
		/// "pending" while the credit has not yet matured, "active"
		/// once it has matured and is still in the wallet balance,
		/// "paidout" once it has left the balance.
		/// </summary>
		public string Status { get; set; } = string.Empty;
		public DateTime EarnedAt { get; set; }
		public DateTime MaturesAt { get; set; }

		/// <summary>
		/// The price the reader paid in their own currency, where known.
		/// </summary>
		public string? ReaderCurrency { get; set; }
		public decimal? ReaderChargeAmount { get; set; }
	}

	public class AuthorEarningsSummaryVm
	{
		public decimal PendingTotal { get; set; }
		public decimal ActiveTotal { get; set; }
		public decimal PaidOutTotal { get; set; }
		public List<AuthorEarningLineVm> Lines { get; set; } = new List<AuthorEarningLineVm>();
	}

	public class GetPlatformFinancialSummaryRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }

	public class GetPlatformFinancialSummaryResponseDto : BaseResponseDto<PlatformFinancialSummaryVm> { }

	public class PlatformFinancialSummaryVm
	{
		public decimal TotalGross { get; set; }
		public decimal TotalCommission { get; set; }
		public decimal PendingAuthorShare { get; set; }
		public decimal ActiveAuthorShare { get; set; }
		public decimal TotalPaidOut { get; set; }
	}
}

/*
 * Lists businesses for a user: the request reuses UserByIdViewModel and the response is a list of
 * BusinessSummaryVm rows, each giving a business's id, type, name, KYB status, a role, an active
 * flag and two permission flags.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The Domain View Model (BusinessSummaryVm)
    public class BusinessSummaryVm
    {
        public long BusinessId { get; set; }
        public string BusinessType { get; set; } = string.Empty;
        public string BusinessName { get; set; } = string.Empty;
        public string KybStatus { get; set; } = string.Empty;
        public string RoleInBusiness { get; set; } = string.Empty;
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a row can carry true, false or no value for either of these two flags.
        /// </summary>
        public bool? CanChoosePrintingPress { get; set; }
        public bool? CanBidAsPrintVendor { get; set; }
    }

    // 2. The Request Data Container
    public class GetMyBusinessesRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        public GetMyBusinessesRequestDto() : base() { }
    }

    // 3. The Response Data Container
    // Wraps the list of summaries within BaseResponseDto
    public class GetMyBusinessesResponseDto : BaseResponseDto<List<BusinessSummaryVm>>
    {
        public GetMyBusinessesResponseDto() : base() { }
    }
}

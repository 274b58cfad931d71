/*
 * Request/response pair for a user's dashboard summary. The request names the user by id; the
 * response carries payout, order, job and message counts, recent orders and conversations, and the
 * onboarding flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    #region Get Dashboard Summary

    public class GetDashboardSummaryRequestDto : BaseRequestDto<UserByIdViewModel>
    { }

    public class DashboardSummaryViewModel
    {
        public decimal PendingPayout { get; set; }
        public int PendingOrders { get; set; }
        public int CompletedJobs { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so readers can iterate them without a null
        /// check unless a caller assigns null.
        /// </summary>
        public List<DashboardRecentOrderVm> RecentOrders { get; set; } = new();

        public int UnreadMessages { get; set; }
        public List<DashboardRecentConversationVm> RecentConversations { get; set; } = new();

        public bool HasCompletedOnboarding { get; set; }
    }

    public class GetDashboardSummaryResponseDto : BaseResponseDto<DashboardSummaryViewModel> { }

    #endregion
}

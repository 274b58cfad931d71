/*
 * Response DTO for an admin-applied subscription, whose generic BaseResponseDto is typed with
 * AdminApplySubscriptionResultVm as its result.
 */
namespace JalriTia.Domain.Dtos.SubscriptionDtos
{
    public class AdminApplySubscriptionResponseDto : BaseResponseDto<AdminApplySubscriptionResultVm>
    {
        #region Constructors
        public AdminApplySubscriptionResponseDto() : base() { }
        #endregion
    }
}

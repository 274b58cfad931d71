/*
 * Request DTO for an admin-applied subscription, typing the generic BaseRequestDto with
 * AdminApplySubscriptionViewModel as its payload.
 */
namespace JalriTia.Domain.Dtos.SubscriptionDtos
{
    public class AdminApplySubscriptionRequestDto : BaseRequestDto<AdminApplySubscriptionViewModel>
    {
        #region Constructors
        public AdminApplySubscriptionRequestDto() : base() { }
        #endregion
    }
}

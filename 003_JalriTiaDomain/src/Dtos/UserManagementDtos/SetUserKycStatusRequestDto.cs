/*
 * Request DTO for setting KYC status, typing BaseRequestDto with SetUserKycStatusViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class SetUserKycStatusRequestDto : BaseRequestDto<SetUserKycStatusViewModel>
    {
        #region Constructor
        public SetUserKycStatusRequestDto() : base() { }
        #endregion
    }
}

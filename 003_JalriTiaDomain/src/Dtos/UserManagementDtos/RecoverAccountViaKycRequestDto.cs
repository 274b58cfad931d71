/*
 * Request DTO for KYC-based account recovery, typed with RecoverAccountViaKycViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RecoverAccountViaKycRequestDto : BaseRequestDto<RecoverAccountViaKycViewModel>
    {
        #region Constructor
        public RecoverAccountViaKycRequestDto() : base() { }
        #endregion
    }
}

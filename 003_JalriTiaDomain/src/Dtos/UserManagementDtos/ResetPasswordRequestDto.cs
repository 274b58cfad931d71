/*
 * Request DTO for password reset, typed with ResetPasswordViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ResetPasswordRequestDto : BaseRequestDto<ResetPasswordViewModel>
    {
        #region Constructor
        public ResetPasswordRequestDto() : base()
        {

        }
        #endregion


    }
}

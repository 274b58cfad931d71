/*
 * Response DTO for password reset whose result is a plain string.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ResetPasswordResponseDto : BaseResponseDto<string>
    {
        #region Constructor
        public ResetPasswordResponseDto() : base()
        {

        }
        #endregion
    }
}

/*
 * Response DTO for login, returning a TokenPairVm result.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LoginResponseDto : BaseResponseDto<TokenPairVm>
    {
        #region Constructor
        public LoginResponseDto() : base()
        {

        }
        #endregion


    }
}

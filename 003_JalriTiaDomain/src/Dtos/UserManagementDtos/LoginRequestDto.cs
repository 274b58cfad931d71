/*
 * Request DTO for login, typing BaseRequestDto with LoginViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LoginRequestDto : BaseRequestDto<LoginViewModel>
    {
        #region Constructor
        public LoginRequestDto() : base() 
        { 

        }
        #endregion
    }
}

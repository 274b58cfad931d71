/*
 * Request DTO for sign-up, typing BaseRequestDto with RegisterViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterRequestDto : BaseRequestDto<RegisterViewModel>
    {
        #region Constructor
        public RegisterRequestDto() : base()
        {
        }
        #endregion
    }
}

/*
 * Response DTO for sign-up, returning a TokenPairVm like login does.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterResponseDto : BaseResponseDto<TokenPairVm>
    {
        #region Constructor
        public RegisterResponseDto() : base()
        {

        }
        #endregion
    }
}

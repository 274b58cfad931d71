/*
 * Request DTO for a single logout, typed with LogoutViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LogoutRequestDto : BaseRequestDto<LogoutViewModel>
    {
        #region Constructor
        public LogoutRequestDto() : base() { }
        #endregion
    }
}

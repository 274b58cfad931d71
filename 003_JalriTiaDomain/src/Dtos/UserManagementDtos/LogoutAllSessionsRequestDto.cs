/*
 * Request DTO for logging out all sessions, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LogoutAllSessionsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public LogoutAllSessionsRequestDto() : base()
        {

        }
        #endregion


    }
}

/*
 * Logout response whose result is a plain string, not StringPayload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LogoutResponseDto : BaseResponseDto<string>
    {
        #region Constructor
        public LogoutResponseDto() : base() { }
        #endregion
    }
}

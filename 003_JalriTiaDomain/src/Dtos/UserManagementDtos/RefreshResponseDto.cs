/*
 * Response DTO for token refresh, returning a RefreshedAccessTokenVm.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RefreshResponseDto : BaseResponseDto<RefreshedAccessTokenVm>
    {
        #region Constructor
        public RefreshResponseDto() : base() { }
        #endregion
    }
}

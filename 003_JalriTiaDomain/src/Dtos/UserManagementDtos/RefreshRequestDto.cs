/*
 * Request DTO for token refresh, typing BaseRequestDto with RefreshViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RefreshRequestDto : BaseRequestDto<RefreshViewModel>
    {
        #region Constructor
        public RefreshRequestDto() : base() { }
        #endregion
    }
}

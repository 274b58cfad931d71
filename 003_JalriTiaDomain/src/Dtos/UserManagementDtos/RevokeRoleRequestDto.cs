/*
 * Request DTO for revoking a role, typing BaseRequestDto with RevokeRoleViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RevokeRoleRequestDto : BaseRequestDto<RevokeRoleViewModel>
    {
        #region Constructor
        public RevokeRoleRequestDto() : base()
        {
        }
        #endregion
    }
}

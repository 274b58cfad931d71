/*
 * Response DTO listing the user's roles as RoleVm items.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserRolesResponseDto : BaseResponseDto<List<RoleVm>>
    {
        #region Constructor
        public GetUserRolesResponseDto() : base() { }
        #endregion
    }
}

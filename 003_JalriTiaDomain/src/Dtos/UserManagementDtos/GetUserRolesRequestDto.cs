/*
 * Request DTO for fetching a user's roles, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserRolesRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetUserRolesRequestDto() : base() { }
        #endregion
    }
}

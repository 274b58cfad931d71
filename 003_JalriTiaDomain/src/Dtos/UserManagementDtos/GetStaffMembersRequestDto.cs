/*
 * Request DTO for listing staff members, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetStaffMembersRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetStaffMembersRequestDto() : base() { }
        #endregion
    }
}

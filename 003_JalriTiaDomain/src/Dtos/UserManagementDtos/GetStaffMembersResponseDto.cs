/*
 * Response DTO listing staff as StaffMemberVm items.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetStaffMembersResponseDto : BaseResponseDto<List<StaffMemberVm>>
    {
        #region Constructor
        public GetStaffMembersResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO returning one's own profile as a FullUserProfileViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetMyProfileResponseDto : BaseResponseDto<FullUserProfileViewModel>
    {
        #region Constructor
        public GetMyProfileResponseDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for fetching one's own profile, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetMyProfileRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetMyProfileRequestDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for fetching user details, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserDetailsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetUserDetailsRequestDto() : base()
        {

        }


        #endregion
    }
}

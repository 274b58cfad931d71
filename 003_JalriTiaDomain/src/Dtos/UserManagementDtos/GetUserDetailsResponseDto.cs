/*
 * Response DTO for user details, carrying a UserDetailsViewModel result.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserDetailsResponseDto : BaseResponseDto<UserDetailsViewModel>
    {
        #region Constructor
        public GetUserDetailsResponseDto() : base()
        {

        }
        #endregion


    }
}

/*
 * Request DTO for updating a profile, typing BaseRequestDto with UpdateProfileViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UpdateProfileRequestDto : BaseRequestDto<UpdateProfileViewModel>
    {
        #region Constructor
        public UpdateProfileRequestDto() : base()
        {

        }
        #endregion
    }
}

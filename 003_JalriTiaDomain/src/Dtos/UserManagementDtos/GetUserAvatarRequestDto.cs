/*
 * Request DTO for fetching a user's avatar, typing BaseRequestDto with GetUserAvatarViewModel.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserAvatarRequestDto : BaseRequestDto<GetUserAvatarViewModel>
    {
        #region Constructors
        public GetUserAvatarRequestDto() : base() { }
        #endregion
    }
}

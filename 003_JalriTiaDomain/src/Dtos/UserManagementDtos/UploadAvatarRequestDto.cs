/*
 * Request DTO for uploading an avatar, typed with UploadAvatarViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UploadAvatarRequestDto : BaseRequestDto<UploadAvatarViewModel>
    {
        #region Constructors
        public UploadAvatarRequestDto() : base() { }
        #endregion
    }
}

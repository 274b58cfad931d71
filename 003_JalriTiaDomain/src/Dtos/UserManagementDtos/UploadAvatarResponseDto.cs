/*
 * Response DTO for an avatar upload whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UploadAvatarResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructors
        public UploadAvatarResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO for registering a device public key whose generic base carries a StringPayload
 * result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterDevicePublicKeyResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public RegisterDevicePublicKeyResponseDto() : base()
        {
        }
        #endregion
    }
}

/*
 * Request DTO for registering a device public key, typed with RegisterDevicePublicKeyViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterDevicePublicKeyRequestDto : BaseRequestDto<RegisterDevicePublicKeyViewModel>
    {
        #region Constructor
        public RegisterDevicePublicKeyRequestDto() : base()
        {
        }
        #endregion
    }
}

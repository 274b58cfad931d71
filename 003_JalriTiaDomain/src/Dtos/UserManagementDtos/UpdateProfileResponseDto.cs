/*
 * Response DTO for a profile update whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UpdateProfileResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public UpdateProfileResponseDto() : base()
        {

        }
        #endregion
    }
}

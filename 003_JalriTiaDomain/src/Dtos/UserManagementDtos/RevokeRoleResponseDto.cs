/*
 * Response DTO for revoking a role whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RevokeRoleResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public RevokeRoleResponseDto() : base()
        {
        }
        #endregion
    }
}

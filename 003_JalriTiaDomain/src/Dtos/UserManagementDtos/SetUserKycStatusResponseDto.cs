/*
 * Response DTO for setting KYC status whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class SetUserKycStatusResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public SetUserKycStatusResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO for KYC-based account recovery whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RecoverAccountViaKycResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public RecoverAccountViaKycResponseDto() : base() { }
        #endregion
    }
}

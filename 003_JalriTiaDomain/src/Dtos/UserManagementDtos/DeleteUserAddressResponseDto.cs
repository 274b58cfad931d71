/*
 * Response DTO for deleting an address whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class DeleteUserAddressResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructors
        public DeleteUserAddressResponseDto() : base() { }
        #endregion
    }
}

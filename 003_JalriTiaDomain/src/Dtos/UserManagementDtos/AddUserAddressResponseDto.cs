/*
 * Response DTO for adding an address whose generic base carries an IDPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class AddUserAddressResponseDto : BaseResponseDto<IDPayload>
    {
        #region Constructors
        public AddUserAddressResponseDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for deleting an address, typing BaseRequestDto with DeleteUserAddressViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class DeleteUserAddressRequestDto : BaseRequestDto<DeleteUserAddressViewModel>
    {
        #region Constructors
        public DeleteUserAddressRequestDto() : base() { }
        #endregion
    }
}

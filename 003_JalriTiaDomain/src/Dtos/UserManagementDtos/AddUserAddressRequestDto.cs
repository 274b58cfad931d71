/*
 * Request DTO for adding an address, typed with AddUserAddressViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class AddUserAddressRequestDto : BaseRequestDto<AddUserAddressViewModel>
    {
        #region Constructors
        public AddUserAddressRequestDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for listing one's addresses, with a UserByIdViewModel payload.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ListMyAddressesRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructors
        public ListMyAddressesRequestDto() : base() { }
        #endregion
    }
}

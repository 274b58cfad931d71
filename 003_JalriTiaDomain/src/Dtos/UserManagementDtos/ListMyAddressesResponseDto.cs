/*
 * Response DTO listing addresses as UserAddressVm items.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ListMyAddressesResponseDto : BaseResponseDto<List<UserAddressVm>>
    {
        #region Constructors
        public ListMyAddressesResponseDto() : base() { }
        #endregion
    }
}

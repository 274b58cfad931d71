/*
 * Requests the admin business list with an empty view model and answers with a list of
 * AdminBusinessListItemVm rows.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    /// <summary>
    /// Has no members, so the request carries no filter or paging input.
    /// </summary>
    public class AdminListBusinessesViewModel
    {
    }

    public class AdminListBusinessesRequestDto : BaseRequestDto<AdminListBusinessesViewModel>
    {
        public AdminListBusinessesRequestDto() : base() { }
    }

    public class AdminListBusinessesResponseDto : BaseResponseDto<List<AdminBusinessListItemVm>>
    {
        public AdminListBusinessesResponseDto() : base() { }
    }
}

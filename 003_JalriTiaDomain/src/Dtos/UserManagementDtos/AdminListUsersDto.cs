using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    /// <summary>
    /// Request/response pair for the admin paged user list.
    /// </summary>
    public class AdminListUsersRequestDto : BaseRequestDto<AdminListUsersViewModel> { }

    public class AdminListUsersResponseDto : BaseResponseDto<PagedResult<AdminUserListItemVm>> { }
}

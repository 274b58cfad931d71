/*
 * Cart read request keyed by a user view model, with a CartVm response.
 */
namespace JalriTia.Domain.Dtos.CartDtos;

using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Dtos.UserManagementDtos;

public class GetMyCartRequestDto : BaseRequestDto<UserByIdViewModel> { }
public class GetMyCartResponseDto : BaseResponseDto<CartVm> { }

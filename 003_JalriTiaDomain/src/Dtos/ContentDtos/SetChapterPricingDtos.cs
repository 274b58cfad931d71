/*
 * Query returning a user's price-ceiling status as a verification flag and a decimal ceiling
 * value.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.ComponentModel.DataAnnotations;

public class GetMyPriceCeilingStatusRequestDto : BaseRequestDto<UserByIdViewModel> { }

public class GetMyPriceCeilingStatusResponseDto : BaseResponseDto<PriceCeilingStatusVm> { }

public class PriceCeilingStatusVm
{
    public bool IsVerified { get; set; }
    public decimal Ceiling { get; set; }
}

/*
 * Input for removing an edition from the cart by id; the response carries a CartVm, as adding
 * does.
 */
namespace JalriTia.Domain.Dtos.CartDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class RemoveFromCartRequestDto : BaseRequestDto<RemoveFromCartViewModel> { }
public class RemoveFromCartResponseDto : BaseResponseDto<CartVm> { }

public class RemoveFromCartViewModel
{
    [Required]
    public long EditionId { get; set; }
}

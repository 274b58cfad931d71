/*
 * Input for adding one edition to the cart by id; the response carries a CartVm.
 */
namespace JalriTia.Domain.Dtos.CartDtos;

using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

public class AddToCartRequestDto : BaseRequestDto<AddToCartViewModel> { }
public class AddToCartResponseDto : BaseResponseDto<CartVm> { }

public class AddToCartViewModel
{
    [Required]
    public long EditionId { get; set; }
}

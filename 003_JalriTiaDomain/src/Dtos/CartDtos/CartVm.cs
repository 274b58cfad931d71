/*
 * Cart contents: an item list, empty by default, and a decimal total.
 */
namespace JalriTia.Domain.Dtos.CartDtos;

public class CartVm
{
    public List<CartItemVm> Items { get; set; } = [];
    public decimal TotalNgn { get; set; }
}

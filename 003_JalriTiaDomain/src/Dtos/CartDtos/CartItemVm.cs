/*
 * Declares an empty class without any fields, properties or methods.
 */
namespace JalriTia.Domain.Dtos.CartDtos;

public class CartItemVm;

/*
 * Declares AdminBusinessListItemVm as a class with no members, holding no data.
 */
namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class AdminBusinessListItemVm;

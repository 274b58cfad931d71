/*
 * What a review rates: print quality or delivery.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ReviewType
{
    PrintQuality,
    Delivery
}

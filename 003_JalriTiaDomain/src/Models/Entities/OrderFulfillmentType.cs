/*
 * Channel that fulfills an order: author marketplace, publisher, or legal takedown remedy.
 */
namespace JalriTia.Domain.Models.Entities;

public enum OrderFulfillmentType
{
    AuthorMarketplace,
    Publisher,
    LegalTakedownRemedy
}

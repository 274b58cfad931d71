/*
 * Declares FulfillmentAnalyticsVm, a class with no properties or fields of its own.
 */
namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class FulfillmentAnalyticsVm;

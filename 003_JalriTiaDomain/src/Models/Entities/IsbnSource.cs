/*
 * Where a title's ISBN came from, such as the author or a pool.
 */
namespace JalriTia.Domain.Models.Entities;

public enum IsbnSource
{
    AuthorSupplied,
    PurchasedFromPool,
    MilestoneAssigned,
    PlatformBrokered
}

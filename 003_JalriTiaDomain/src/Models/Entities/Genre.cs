/*
 * Holds one genre with its name, tier, read count and mature flag, plus an optional parent of the
 * same Genre type so genres can nest.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class Genre
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public GenreTier Tier { get; set; }
    public long? ParentAdminCoreId { get; set; }
    public int ReadsCount { get; set; }
    public bool IsMature { get; set; }

    // Navigation
    public Genre? ParentAdminCore { get; set; }
}

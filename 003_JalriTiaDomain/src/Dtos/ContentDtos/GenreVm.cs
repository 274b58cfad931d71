/*
 * Holds a genre's id, name, tier, optional parent id and read count.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class GenreVm
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Tier { get; set; } = string.Empty;
    public long? ParentAdminCoreId { get; set; }
    public int ReadsCount { get; set; }
}

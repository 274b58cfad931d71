/*
 * A printable form of an edition: physical type, page count, author price, sale flag, an optional
 * print spec, an optional fixed print size and a print-ready file path.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PhysicalEdition
{
    public long Id { get; set; }
    public long TitleId { get; set; }
    public long EditionId { get; set; }
    public PhysicalType PhysicalType { get; set; }
    public int PageCount { get; set; }
    public string? PrintSpecRef { get; set; }
    public decimal AuthorPrice { get; set; }
    public bool IsAvailableForSale { get; set; }
    public long? FixedSizeId { get; set; }
    public string? PrintReadyFilePath { get; set; }

    // Navigation
    public Edition Edition { get; set; } = null!;
    public PrintSize? FixedSize { get; set; }
}

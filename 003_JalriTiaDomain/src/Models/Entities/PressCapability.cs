/*
 * One job a press can print: a size and a material, optional binding and cover options, hardcover
 * and colour support, a minimum and maximum order quantity, and an active flag.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class PressCapability
{
    public long Id { get; set; }
    public long PressId { get; set; }
    public long SizeId { get; set; }
    public long MaterialId { get; set; }
    public long? BindingOptionId { get; set; }
    public long? CoverOptionId { get; set; }
    public bool SupportsHardcover { get; set; }
    public bool SupportsColor { get; set; }
    public int MinOrderQty { get; set; }
    public int MaxOrderQty { get; set; }
    public bool IsActive { get; set; }

    public PressBusiness Press { get; set; } = null!;
    public PrintSize Size { get; set; } = null!;
    public PrintMaterial Material { get; set; } = null!;
    /// <summary>
    /// BindingOption and CoverOption both point to PrintOption and are nullable because their ids
    /// are optional.
    /// </summary>
    public PrintOption? BindingOption { get; set; }
    public PrintOption? CoverOption { get; set; }
}

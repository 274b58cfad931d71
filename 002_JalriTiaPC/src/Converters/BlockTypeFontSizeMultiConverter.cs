using System.Globalization;
using Avalonia.Data.Converters;

namespace JalriTia.PC.Converters;

// Converts a (BlockType, FontSize) pair into the font size for the block's text. Heading
// blocks scale the base font size by a per-level multiplier so headings read as headings; any
// other block type (or an unrecognised value) falls back to the base size unchanged.
public class BlockTypeFontSizeMultiConverter : IMultiValueConverter
{
    public static readonly BlockTypeFontSizeMultiConverter Instance = new();

    private static readonly Dictionary<string, double> Multipliers = new()
    {
        ["H1"] = 1.8,
        ["H2"] = 1.6,
        ["H3"] = 1.4,
        ["H4"] = 1.25,
        ["H5"] = 1.15,
        ["H6"] = 1.05
    };

    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        var blockType = values.Count > 0 ? values[0] as string : null;
        var baseSize = values.Count > 1 && values[1] is double d ? d : 18.0;

        return blockType != null && Multipliers.TryGetValue(blockType, out var m)
            ? baseSize * m
            : baseSize;
    }
}

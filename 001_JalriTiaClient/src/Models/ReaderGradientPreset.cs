/*
 * Supplies eight named reader themes, each a background gradient from a start colour to an end
 * colour plus a text colour, all given as hex strings.
 */
using System.Collections.Generic;

namespace JalriTia.Client.Models;

public class ReaderGradientPreset
{
    public string Name { get; init; } = string.Empty;
    public string StartHex { get; init; } = string.Empty;
    public string EndHex { get; init; } = string.Empty;
    public string TextHex { get; init; } = string.Empty;

    /// <summary>
    /// Builds a fresh list of fresh presets on every call, so a caller can reorder or edit the list
    /// without affecting later calls. Each preset's values are init-only and cannot change after
    /// creation.
    /// </summary>
    public static List<ReaderGradientPreset> BuildDefaults() =>
    [
        new() { Name = "Sepia Dawn", StartHex = "#F6E7CE", EndHex = "#E8C9A0", TextHex = "#3B2F1E" },
        new() { Name = "Midnight", StartHex = "#1B2735", EndHex = "#090A0F", TextHex = "#E6E6E6" },
        new() { Name = "Forest", StartHex = "#DCEFD9", EndHex = "#B9DCC1", TextHex = "#1F1F1F" },
        new() { Name = "Rose", StartHex = "#FCE4EC", EndHex = "#F8BBD0", TextHex = "#3B1F27" },
        new() { Name = "Ocean", StartHex = "#E3F2FD", EndHex = "#BBDEFB", TextHex = "#0D2436" },
        new() { Name = "Slate", StartHex = "#2B2F36", EndHex = "#15171B", TextHex = "#E6E6E6" },
        new() { Name = "Lavender", StartHex = "#EDE7F6", EndHex = "#D1C4E9", TextHex = "#2E2440" },
        new() { Name = "Amber Night", StartHex = "#2A1B00", EndHex = "#4A2E00", TextHex = "#F5D98B" }
    ];
}

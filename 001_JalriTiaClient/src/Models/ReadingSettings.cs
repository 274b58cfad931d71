/*
 * Holds the reader's styling choices as observable properties, so bound views refresh whenever one
 * changes; the toolkit's source generator turns each annotated private field into a public
 * property that raises change notifications, and the custom colour fields start out as empty
 * strings.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace JalriTia.Client.Models;

/// <summary>
/// Reader styling: typeface, baseline font size, theme, line spacing, and custom colors (hex).
/// </summary>
public partial class ReadingSettings : ObservableObject
{
    /// <summary>Baseline font size.</summary>
    [ObservableProperty]
    private double fontSize = 18;

    [ObservableProperty]
    private ReaderTheme theme;

    [ObservableProperty]
    private double lineSpacingMultiplier = 1.4;

    [ObservableProperty]
    private string fontFamily = "OpenSansRegular";

    [ObservableProperty]
    private string customBackgroundHex = string.Empty;

    [ObservableProperty]
    private string customGradientStartHex = string.Empty;

    [ObservableProperty]
    private string customGradientEndHex = string.Empty;

    [ObservableProperty]
    private string customTextHex = string.Empty;
}

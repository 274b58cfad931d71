/*
 * Shared list of eight font family names: five serif faces, then three sans-serif.
 */
namespace JalriTia.Domain.Constants;

public static class CuratedFonts
{
    public static readonly List<string> All = new()
    {
        "Georgia", "Merriweather", "Lora", "PT Serif",
        "Source Serif Pro", "Open Sans", "Roboto", "Source Sans Pro"
    };
}

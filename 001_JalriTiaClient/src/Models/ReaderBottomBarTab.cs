namespace JalriTia.Client.Models;

/// <summary>
/// The active section of the reader's bottom bar.
/// </summary>
public enum ReaderBottomBarTab
{
    Navigate,
    Display,
    Typography,
    More,
}

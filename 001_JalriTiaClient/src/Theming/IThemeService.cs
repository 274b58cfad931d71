/*
 * Contract for querying, setting and reapplying a stored dark-mode theme.
 */
namespace JalriTia.Client.Theming;

public interface IThemeService
{
    bool IsDarkMode { get; }
    void ApplyPersistedTheme();
    void SetDarkMode(bool isDark);
}

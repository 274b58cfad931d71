/*
 * Light or dark theme for the whole app. The choice is kept in the preferences store and applied
 * to Application.RequestedThemeVariant; with nothing stored the app follows the system theme.
 */
using Avalonia;
using Avalonia.Styling;
using JalriTia.Client.Platform;
using JalriTia.Client.Theming;

namespace JalriTia.PC.Services.Theming;

public class AvaloniaThemeService : IThemeService
{
    private const string DarkModeKey = "app.darkMode";

    private readonly IPreferencesStore _preferences;

    public AvaloniaThemeService(IPreferencesStore preferences)
    {
        _preferences = preferences;
    }

    public bool IsDarkMode => Application.Current?.ActualThemeVariant == ThemeVariant.Dark;

    public void ApplyPersistedTheme()
    {
        if (_preferences.Get<bool?>(DarkModeKey, null) is bool isDark)
        {
            Apply(isDark);
        }
    }

    public void SetDarkMode(bool isDark)
    {
        Apply(isDark);
        _preferences.Set(DarkModeKey, isDark);
    }

    private static void Apply(bool isDark)
    {
        if (Application.Current is { } app)
        {
            app.RequestedThemeVariant = isDark ? ThemeVariant.Dark : ThemeVariant.Light;
        }
    }
}

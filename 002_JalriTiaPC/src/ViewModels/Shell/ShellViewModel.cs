/*
 * Drives the shell window: follows the navigation service to show the current page and mark the
 * current section, switches sections, toggles the theme, and signs out back to a new sign-in
 * window, from its own button or when the profile page signs the user out.
 */
using System.ComponentModel;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JalriTia.Client.Auth;
using JalriTia.Client.Theming;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Services.Navigation;
using JalriTia.PC.Views;
using Microsoft.Extensions.DependencyInjection;

namespace JalriTia.PC.ViewModels.Shell;

public partial class ShellViewModel : ObservableObject
{
    private readonly AvaloniaNavigationService _navigation;
    private readonly IThemeService _theme;
    private readonly IAuthSessionService _authSession;
    private readonly ProfileViewModel _profile;
    private readonly IServiceProvider _services;

    [ObservableProperty] private object? currentView;
    [ObservableProperty] private string currentPage = string.Empty;
    [ObservableProperty] private bool isDarkMode;

    public ShellViewModel(
        AvaloniaNavigationService navigation,
        IThemeService theme,
        IAuthSessionService authSession,
        ProfileViewModel profile,
        IServiceProvider services)
    {
        _navigation = navigation;
        _theme = theme;
        _authSession = authSession;
        _profile = profile;
        _services = services;
        IsDarkMode = _theme.IsDarkMode;
    }

    public async Task StartAsync()
    {
        _navigation.Navigated += OnNavigated;
        _profile.SignedOut += ShowSignIn;
        _profile.PropertyChanged += OnProfilePropertyChanged;
        await _navigation.GoToMainSectionAsync("discover");
    }

    [RelayCommand]
    private void ToggleTheme()
    {
        _theme.SetDarkMode(!IsDarkMode);
        IsDarkMode = _theme.IsDarkMode;
        // The profile page has its own switch on the same service.
        _profile.IsDarkMode = IsDarkMode;
    }

    [RelayCommand]
    private Task NavigateDiscoverAsync() => _navigation.GoToMainSectionAsync("discover");

    [RelayCommand]
    private Task NavigateExploreAsync() => _navigation.GoToMainSectionAsync("explore");

    [RelayCommand]
    private Task NavigateLibraryAsync() => _navigation.GoToMainSectionAsync("library");

    [RelayCommand]
    private Task NavigateWalletAsync() => _navigation.GoToMainSectionAsync("wallet");

    [RelayCommand]
    private Task NavigateProfileAsync() => _navigation.GoToMainSectionAsync("profile");

    [RelayCommand]
    private Task OpenNotificationsAsync() => _navigation.GoToAsync("notifications");

    [RelayCommand]
    private async Task SignOutAsync()
    {
        await _authSession.SignOutCurrentDeviceAsync();
        ShowSignIn();
    }

    private void OnNavigated()
    {
        CurrentView = _navigation.CurrentViewModel;
        CurrentPage = _navigation.CurrentSection;
    }

    private void OnProfilePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ProfileViewModel.IsDarkMode))
        {
            IsDarkMode = _theme.IsDarkMode;
        }
    }

    /// <summary>
    /// This shell instance is done once the user signs out; the next sign-in builds a new one.
    /// </summary>
    private void ShowSignIn()
    {
        _navigation.Navigated -= OnNavigated;
        _profile.SignedOut -= ShowSignIn;
        _profile.PropertyChanged -= OnProfilePropertyChanged;
        // Detaches the section view so it lets go of its shared view model before the window closes.
        CurrentView = null;

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var shellWindow = desktop.MainWindow;
            var loginView = new LoginView(_services.GetRequiredService<LoginViewModel>(), _services);
            desktop.MainWindow = loginView;
            loginView.Show();
            shellWindow?.Close();
        }
    }
}

/*
 * Shows the login window and, when its view model raises SignedIn, resolves and starts the shell
 * view model, makes a shell window the desktop main window, shows it and closes the login window.
 */
using System;
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;
using JalriTia.Client.ViewModels;
using JalriTia.PC.ViewModels.Shell;
using JalriTia.PC.Views.Shell;

namespace JalriTia.PC.Views;

public partial class LoginView : Window
{
    private readonly IServiceProvider? _services;
    private readonly LoginViewModel? _viewModel;

    public LoginView() => InitializeComponent();

    public LoginView(LoginViewModel viewModel, IServiceProvider services) : this()
    {
        _viewModel = viewModel;
        _services = services;
        DataContext = viewModel;
        viewModel.SignedIn += OnSignedIn;
    }

    private async void OnSignedIn()
    {
        // Only the view-model constructor sets the services, so a window built with the
        // parameterless one has nothing to resolve the shell from.
        if (_services is null) return;

        var shellVm = _services.GetRequiredService<ShellViewModel>();
        var shell = new ShellWindow(shellVm);
        await shellVm.StartAsync();

        if (Avalonia.Application.Current?.ApplicationLifetime
            is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Set before Close, so the lifetime's main window is already the shell when this login
            // window closes.
            desktop.MainWindow = shell;
        }

        shell.Show();
        Close();
    }
}

/*
 * The reader's immersive mode: the main window goes full screen and comes back to the state it
 * had before.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using JalriTia.Client.Platform;

namespace JalriTia.PC.Services.Platform;

public class AvaloniaImmersiveModeService : IImmersiveModeService
{
    private WindowState _stateBeforeFullScreen = WindowState.Normal;

    private static Window? MainWindow =>
        (Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;

    public void EnterFullScreen()
    {
        if (MainWindow is { } window && window.WindowState != WindowState.FullScreen)
        {
            _stateBeforeFullScreen = window.WindowState;
            window.WindowState = WindowState.FullScreen;
        }
    }

    public void ExitFullScreen()
    {
        if (MainWindow is { WindowState: WindowState.FullScreen } window)
        {
            window.WindowState = _stateBeforeFullScreen;
        }
    }
}

/*
 * Opens a link in the system browser through the main window's launcher.
 */
using Avalonia.Controls.ApplicationLifetimes;
using JalriTia.Client.Platform;
using Serilog;

namespace JalriTia.PC.Services.Platform;

public class AvaloniaUrlLauncherService : IUrlLauncherService
{
    public async Task OpenAsync(string url)
    {
        var window = (Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        // Needs a main window for its launcher and an absolute URI; otherwise it only logs and
        // returns.
        if (window is null || !Uri.TryCreate(url, UriKind.Absolute, out Uri? uri))
        {
            Log.Warning("AvaloniaUrlLauncherService: cannot open {Url}", url);
            return;
        }

        // A false result from the launcher is logged, not thrown, so the caller gets no sign of
        // it.
        if (!await window.Launcher.LaunchUriAsync(uri))
        {
            Log.Warning("AvaloniaUrlLauncherService: the system did not open {Url}", url);
        }
    }
}

/*
 * Copies a link's URL to the clipboard of the desktop main window and reports success as a
 * boolean, so callers never have to handle an exception.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input.Platform;
using JalriTia.Client.Platform;
using Serilog;

namespace JalriTia.PC.Services.Platform
{
    /// <summary>
    /// Shares a URL by copying it to the clipboard.
    /// </summary>
    public class AvaloniaShareService : IShareService
    {
        public async Task<bool> ShareLinkAsync(string url, string title)
        {
            try
            {
                var desktop = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                var topLevel = desktop?.MainWindow;
                // topLevel is null when the app is not running with a classic desktop lifetime or
                // has no main window yet, and both cases return false.
                if (topLevel is not TopLevel tl)
                    return false;

                var clipboard = tl.Clipboard;
                if (clipboard is null)
                    return false;

                await clipboard.SetTextAsync(url);
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AvaloniaShareService.ShareLinkAsync failed");
                // Any clipboard or lifetime failure is logged and turned into false.
                return false;
            }
        }
    }
}

/*
 * Keeps the main window out of screenshots and screen recordings while protected content is
 * shown, through SetWindowDisplayAffinity on the window handle; App registers it on Windows only.
 * Windows gives no notice of a capture attempt, so ScreenCaptureDetected is never raised here.
 */
using System.Runtime.InteropServices;
using Avalonia.Controls;
using JalriTia.Client.Security;
using Serilog;

namespace JalriTia.PC.Services.Security;

public class WindowsScreenProtectionService : IScreenProtectionService
{
    private const uint WdaNone = 0x0;
    private const uint WdaExcludeFromCapture = 0x11;

    private readonly Func<Window?> _windowAccessor;

    public WindowsScreenProtectionService(Func<Window?> windowAccessor)
    {
        _windowAccessor = windowAccessor;
    }

    public event Action? ScreenCaptureDetected { add { } remove { } }

    public void Enable() => SetAffinity(WdaExcludeFromCapture);

    public void Disable() => SetAffinity(WdaNone);

    private void SetAffinity(uint affinity)
    {
        var handle = _windowAccessor()?.TryGetPlatformHandle();
        if (handle is null)
        {
            return;
        }
        if (!SetWindowDisplayAffinity(handle.Handle, affinity))
        {
            Log.Warning("WindowsScreenProtectionService: SetWindowDisplayAffinity({Affinity}) failed with {Error}", affinity, Marshal.GetLastPInvokeError());
        }
    }

    [DllImport("user32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetWindowDisplayAffinity(IntPtr hWnd, uint dwAffinity);
}

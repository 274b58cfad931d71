using JalriTia.Client.Security;

namespace JalriTia.PC.Services.Security;

/// <summary>macOS and Linux: no way to keep a window out of screen capture here.</summary>
public class NoOpScreenProtectionService : IScreenProtectionService
{
    public event Action? ScreenCaptureDetected { add { } remove { } }

    public void Enable()
    {
    }

    public void Disable()
    {
    }
}

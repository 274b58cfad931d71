using JalriTia.Client.Platform;

namespace JalriTia.PC.Services.Platform;

/// <summary>Desktops have no haptic engine, so the feedback is nothing.</summary>
public class AvaloniaHapticFeedbackService : IHapticFeedbackService
{
    public void Perform()
    {
    }
}

/*
 * Contract to enable or disable screen protection, with a nullable ScreenCaptureDetected event.
 */
namespace JalriTia.Client.Security;

public interface IScreenProtectionService
{
    event Action? ScreenCaptureDetected;

    void Enable();

    void Disable();
}

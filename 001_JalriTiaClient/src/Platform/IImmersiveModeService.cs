namespace JalriTia.Client.Platform;

/// <summary>
/// Hides/restores the system bars for the reader's immersive full-screen mode.
/// </summary>
public interface IImmersiveModeService
{
    void EnterFullScreen();
    void ExitFullScreen();
}

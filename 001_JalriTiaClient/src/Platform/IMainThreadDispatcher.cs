namespace JalriTia.Client.Platform;

/// <summary>
/// Marshals work onto the app's main/UI thread.
/// </summary>
public interface IMainThreadDispatcher
{
    Task InvokeAsync(Action action);
}

/*
 * Runs an action on Avalonia's UI thread; the returned task completes once it has run.
 */
using Avalonia.Threading;
using JalriTia.Client.Platform;

namespace JalriTia.PC.Services.Platform;

public class AvaloniaMainThreadDispatcher : IMainThreadDispatcher
{
    public Task InvokeAsync(Action action) => Dispatcher.UIThread.InvokeAsync(action).GetTask();
}

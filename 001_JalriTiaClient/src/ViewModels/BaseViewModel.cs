/*
 * Holds the busy, error and page-title state shared by view models. RunBusyAsync skips the call
 * while busy, clears the old error, and always resets IsBusy, even if the action throws.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace JalriTia.Client.ViewModels;

public partial class BaseViewModel : ObservableObject
{
    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string? errorMessage;

    [ObservableProperty]
    private string title = string.Empty;

    protected async Task RunBusyAsync(Func<Task> action)
    {
        if (IsBusy) return;
        try
        {
            IsBusy = true;
            ErrorMessage = null;
            await action();
        }
        finally
        {
            IsBusy = false;
        }
    }
}

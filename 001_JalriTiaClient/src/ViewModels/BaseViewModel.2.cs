/*
 * Holds the page title, busy flag and error text; RunBusyAsync ignores calls made while busy,
 * clears the previous error, and resets IsBusy even when the action throws.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace JalriTia.Client.ViewModels;

public partial class BaseViewModel : ObservableObject
{
    [ObservableProperty]
    private string title = string.Empty;

    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string? errorMessage;

    protected async Task RunBusyAsync(Func<Task> action)
    {
        if (IsBusy)
            return;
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

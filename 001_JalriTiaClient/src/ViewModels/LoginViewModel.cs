/*
 * Drives the sign-in screen: the sign-in command runs the auth session's sign-in inside the base
 * class's busy wrapper. It then either raises SignedIn through the main-thread dispatcher or sets
 * an error message for the view.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Platform;
using CommunityToolkit.Mvvm.Input;

namespace JalriTia.Client.ViewModels;

public partial class LoginViewModel : BaseViewModel
{
    private readonly IAuthSessionService _authSession;
    private readonly IMainThreadDispatcher _mainThread;

    public LoginViewModel(IAuthSessionService authSession, IMainThreadDispatcher mainThread)
    {
        _authSession = authSession;
        _mainThread = mainThread;
        Title = "Sign in";
    }

    public event Action? SignedIn;

    [RelayCommand]
    private async Task SignInAsync()
    {
        await RunBusyAsync(async () =>
        {
            var ok = await _authSession.SignInAsync();
            if (ok)
            {
                // The event is raised via the dispatcher rather than directly from the awaited
                // sign-in's continuation.
                await _mainThread.InvokeAsync(() =>
                {
                    SignedIn?.Invoke();
                });
            }
            else
            {
                ErrorMessage = "We couldn't sign you in. Please try again.";
            }
        });
    }
}

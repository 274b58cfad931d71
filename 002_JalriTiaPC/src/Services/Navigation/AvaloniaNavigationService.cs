/*
 * Route-based navigation for the desktop shell. Routes map to view model types resolved from the
 * service provider. GoToAsync hands the query values to IQueryAttributable view models and pushes
 * the page it leaves; GoBackAsync pops and disposes the page it leaves. A main section clears the
 * back stack and calls the section's InitializeAsync. Navigated tells the shell to show the new
 * CurrentViewModel.
 */
using JalriTia.Client.Navigation;
using JalriTia.Client.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace JalriTia.PC.Services.Navigation;

public class AvaloniaNavigationService : INavigationService
{
    private readonly IServiceProvider _services;
    private readonly Dictionary<string, Type> _routes = new(StringComparer.OrdinalIgnoreCase);
    private readonly Stack<object> _backStack = new();

    public AvaloniaNavigationService(IServiceProvider services)
    {
        _services = services;
    }

    public event Action? Navigated;

    public object? CurrentViewModel { get; private set; }

    /// <summary>The route of the last main section shown (discover, explore, library, wallet, profile).</summary>
    public string CurrentSection { get; private set; } = string.Empty;

    public bool CanGoBack => _backStack.Count > 0;

    public void RegisterRoute(string route, Type viewModelType) => _routes[route] = viewModelType;

    public Task GoToAsync(string route, IDictionary<string, object>? parameters = null)
    {
        object viewModel = Resolve(route);
        if (viewModel is IQueryAttributable attributable)
        {
            attributable.ApplyQueryAttributes(parameters ?? new Dictionary<string, object>());
        }

        if (CurrentViewModel is not null)
        {
            _backStack.Push(CurrentViewModel);
        }
        Show(viewModel);
        return Task.CompletedTask;
    }

    public async Task GoToMainSectionAsync(string route)
    {
        object viewModel = Resolve(route);
        if (!ReferenceEquals(CurrentViewModel, viewModel))
        {
            DisposeIfNeeded(CurrentViewModel);
        }
        while (_backStack.Count > 0)
        {
            object popped = _backStack.Pop();
            if (!ReferenceEquals(popped, viewModel))
            {
                DisposeIfNeeded(popped);
            }
        }

        CurrentSection = route;
        Show(viewModel);

        // No section view starts its own load, so the section is initialized here, after it shows.
        await (viewModel switch
        {
            DiscoverViewModel discover => discover.InitializeAsync(),
            ExploreViewModel explore => explore.InitializeAsync(),
            LibraryViewModel library => library.InitializeAsync(),
            WalletViewModel wallet => wallet.InitializeAsync(),
            ProfileViewModel profile => profile.InitializeAsync(),
            _ => Task.CompletedTask,
        });
    }

    public Task GoBackAsync()
    {
        if (_backStack.Count == 0)
        {
            return Task.CompletedTask;
        }

        DisposeIfNeeded(CurrentViewModel);
        Show(_backStack.Pop());
        return Task.CompletedTask;
    }

    private object Resolve(string route)
    {
        if (!_routes.TryGetValue(route, out Type? type))
        {
            throw new InvalidOperationException($"No route registered for '{route}'.");
        }
        return _services.GetRequiredService(type);
    }

    private void Show(object viewModel)
    {
        CurrentViewModel = viewModel;
        Navigated?.Invoke();
    }

    /// <summary>
    /// Section view models are singletons that stay alive between visits, so only the pages
    /// that are left for good are disposed.
    /// </summary>
    private static void DisposeIfNeeded(object? viewModel) => (viewModel as IDisposable)?.Dispose();
}

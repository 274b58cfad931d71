namespace JalriTia.Client.Navigation;

public interface INavigationService
{
    Task GoToAsync(string route, IDictionary<string, object>? parameters = null);

    /// <summary>
    /// Navigates to a top-level section.
    /// </summary>
    Task GoToMainSectionAsync(string route);

    Task GoBackAsync();

    bool CanGoBack { get; }
}

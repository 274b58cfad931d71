/*
 * Lists the signed-in author's titles. The page must call InitializeAsync, because this model
 * takes no query values. It gets a token, fetches the author's titles and refills Titles. Opening
 * a title navigates to the detail page with its id under "titleId".
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class AuthorTitlesViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    /// <summary>
    /// Always the same collection instance, cleared and refilled in place so bindings stay
    /// attached.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> Titles { get; } = new();

    public AuthorTitlesViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "My titles";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        // The "titleId" key must match the key that
        // AuthorTitleDetailViewModel.ApplyQueryAttributes reads.
        await _navigation.GoToAsync("authortitledetail", new Dictionary<string, object>
        {
            ["titleId"] = title.Id
        });
    }

    /// <summary>
    /// Every call fetches the list again, so calling it on each appearance refreshes the list.
    /// </summary>
    public async Task InitializeAsync()
    {
        await RunBusyAsync(async () =>
        {
            var token = await _authSession.GetValidAccessTokenAsync();

            if (token is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            try
            {
                var response = await _api.GetMyTitlesAsync(token);

                if (response.ResponseCode != "00" || response.Response is null)
                {
                    ErrorMessage = response.ResponseMessage;
                    return;
                }

                // Runs only after a "00" response with a payload. Any failure keeps the list
                // already shown.
                Titles.Clear();
                foreach (var vm in response.Response)
                    Titles.Add(vm);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AuthorTitlesViewModel.InitializeAsync failed");
                ErrorMessage = "Could not load your titles.";
            }
        });
    }
}

/*
 * Lists the signed-in author's titles and opens the detail screen for a chosen one. Unlike the
 * other two screens it receives no query values, so InitializeAsync must be called to fill Titles.
 * OpenTitleAsync then passes the chosen title's id under the "titleId" key that
 * AuthorTitleDetailViewModel reads.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using System.Collections.ObjectModel;

namespace JalriTia.Client.ViewModels;

public partial class AuthorTitlesViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    /// <summary>
    /// Filled only by InitializeAsync. It holds the summaries exactly as the API returned them, in
    /// the same order.
    /// </summary>
    public ObservableCollection<TitleSummaryVm> Titles { get; } = new();

    public AuthorTitlesViewModel(IJalriTiaApiClient api, IAuthSessionService authSession, INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "My titles";
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        await _navigation.GoToAsync("authortitledetail", new Dictionary<string, object>
        {
            ["titleId"] = title.Id,
        });
    }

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
                // A reply without code "00", or without a list, keeps the current Titles and shows
                // the server's message.
                if (response.ResponseCode != "00" || response.Response is null)
                {
                    ErrorMessage = response.ResponseMessage;
                    return;
                }

                // Clearing before refilling lets InitializeAsync run again without duplicating
                // entries.
                Titles.Clear();
                foreach (var title in response.Response)
                {
                    Titles.Add(title);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AuthorTitlesViewModel.InitializeAsync failed");
                ErrorMessage = "Could not load your titles.";
            }
        });
    }
}

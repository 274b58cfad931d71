/*
 * Drives the author page: a navigation query supplies a username, which is stored and starts a
 * load of the public profile and then that author's titles. Loads go through the shared busy
 * guard, so a load started while another runs is dropped, and errors end up in ErrorMessage. The
 * derived flags are computed rather than stored, so their change notifications are raised by hand
 * after Author, Titles or IsBusy change.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Configuration;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class AuthorViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IJalriTiaApiClient _api;
    private readonly INavigationService _navigation;
    private readonly IApiBaseUrlAccessor _apiBaseUrl;
    private readonly IUrlLauncherService _urlLauncher;

    [ObservableProperty]
    private AuthorPublicProfileVm? author;

    private string _username = string.Empty;

    public ObservableCollection<TitleSummaryVm> Titles { get; } = new();

    public AuthorViewModel(
        IJalriTiaApiClient api,
        INavigationService navigation,
        IApiBaseUrlAccessor apiBaseUrl,
        IUrlLauncherService urlLauncher)
    {
        _api = api;
        _navigation = navigation;
        _apiBaseUrl = apiBaseUrl;
        _urlLauncher = urlLauncher;
    }

    /// <summary>
    /// Built only when the profile reports an avatar; the base URL is joined with no separator, so
    /// it must end with a slash.
    /// </summary>
    public string? AvatarUrl => Author is { HasAvatar: true }
        ? $"{_apiBaseUrl.ApiBaseUrl}api/UserManagement/GetUserAvatar/{Author.UserId}"
        : null;

    public bool HasTitles => Titles.Count > 0;
    /// <summary>
    /// Reads IsBusy, so it stays false while a load runs and has to be raised again once the busy
    /// state clears.
    /// </summary>
    public bool HasNoTitles => !IsBusy && Titles.Count == 0 && Author is not null;
    public bool HasBio => !string.IsNullOrWhiteSpace(Author?.Bio);
    public bool HasAnySocialLink =>
        !string.IsNullOrWhiteSpace(Author?.WebsiteUrl) ||
        !string.IsNullOrWhiteSpace(Author?.TwitterUrl) ||
        !string.IsNullOrWhiteSpace(Author?.LinkedInUrl);

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Log.Information(
            "AuthorViewModel.ApplyQueryAttributes: called with {KeyCount} query key(s): {Keys}",
            query.Count,
            string.Join(", ", query.Keys));

        if (query.TryGetValue("username", out var u) && u is string uname && !string.IsNullOrWhiteSpace(uname))
        {
            _username = uname;
            // Not awaited; LoadAsync catches its own exceptions, and the stored username lets
            // RetryLoad repeat the load later.
            _ = LoadAndNotifyAsync(uname);
            return;
        }

        Log.Warning("AuthorViewModel.ApplyQueryAttributes: no usable \"username\" key found — author profile will never load for this navigation");
    }

    [RelayCommand]
    private async Task RetryLoadAsync()
    {
        if (string.IsNullOrEmpty(_username))
            return;
        await LoadAndNotifyAsync(_username);
    }

    private async Task LoadAndNotifyAsync(string username)
    {
        await RunBusyAsync(() => LoadAsync(username));
        // Raised after RunBusyAsync resets IsBusy, because HasNoTitles reads that flag and nothing
        // else notifies the view of its new value.
        OnPropertyChanged(nameof(HasNoTitles));
    }

    private async Task LoadAsync(string username)
    {
        try
        {
            var profile = await _api.GetAuthorProfileAsync(username);
            // On failure the previous Author and Titles stay as they were, and only ErrorMessage
            // changes.
            if (profile.ResponseCode != "00" || profile.Response is null)
            {
                Log.Warning("AuthorViewModel.LoadAsync: GetAuthorProfile failed for username {Username} — {Code} {Message}", username, profile.ResponseCode, profile.ResponseMessage);
                ErrorMessage = profile.ResponseMessage;
                return;
            }

            Author = profile.Response;
            Log.Information("AuthorViewModel.LoadAsync: loaded username {Username} -> UserId {UserId} \"{DisplayName}\"", username, Author.UserId, Author.DisplayName);

            // Only the first page of 24 titles is fetched, and later pages are never requested.
            var titles = await _api.ListTitlesAsync(page: 1, pageSize: 24, authorUserId: Author.UserId);
            // Cleared even when the title call fails, so titles from an earlier load are never
            // shown beside this author.
            Titles.Clear();
            if (titles.ResponseCode == "00" && titles.Response is not null)
            {
                foreach (var t in titles.Response.Items)
                    Titles.Add(t);
            }
            OnPropertyChanged(nameof(HasTitles));
            OnPropertyChanged(nameof(HasNoTitles));
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthorViewModel.LoadAsync failed for username {Username}", username);
            ErrorMessage = "Could not load this author. Check your connection.";
        }
    }

    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        await _navigation.GoToAsync("titledetail", new Dictionary<string, object>
        {
            ["slug"] = title.Slug,
        });
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    [RelayCommand]
    private async Task OpenSocialLinkAsync(string? url)
    {
        // Blank links are ignored, so the command does nothing for a link the author left empty.
        if (!string.IsNullOrWhiteSpace(url))
            await _urlLauncher.OpenAsync(url);
    }

    /// <summary>
    /// Runs after the generated Author setter; the computed flags have no backing fields, so each
    /// one is raised here, and the page title falls back to "Author" when the profile is null.
    /// </summary>
    partial void OnAuthorChanged(AuthorPublicProfileVm? value)
    {
        OnPropertyChanged(nameof(HasNoTitles));
        OnPropertyChanged(nameof(HasBio));
        OnPropertyChanged(nameof(HasAnySocialLink));
        OnPropertyChanged(nameof(AvatarUrl));
        Title = value?.DisplayName ?? "Author";
    }
}

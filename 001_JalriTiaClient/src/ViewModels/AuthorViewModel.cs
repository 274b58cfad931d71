/*
 * Loads a public author profile by username, then the first page of that author's titles, and
 * exposes both as bindable state. ApplyQueryAttributes stores the username and starts the load,
 * and RetryLoadAsync reuses the stored name. Both go through LoadAndNotifyAsync, which runs
 * LoadAsync under the base busy guard. Derived flags are computed properties, so their change
 * notifications are raised by hand whenever Author, Titles or the busy state change.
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

/// <summary>
/// Public creator page — deliberately reader-facing. Shows who the author is, what they've
/// published and a curated set of outbound links; it never exposes workbench concerns (drafts,
/// unpublished work, or internal author tooling). Everything shown here is already
/// flattened by <c>GET /api/Content/GetAuthorProfile</c>, so this class does no envelope
/// unwrapping of its own beyond the standard <see cref="JalriTia.Domain.Dtos.BaseResponseDto{T}"/>
/// success check.
/// </summary>
public partial class AuthorViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IJalriTiaApiClient _api;
    private readonly INavigationService _navigation;
    private readonly IApiBaseUrlAccessor _apiBaseUrl;
    private readonly IUrlLauncherService _urlLauncher;
    /// <summary>
    /// Lets the retry command reload the last requested author; while it is empty, retry does
    /// nothing.
    /// </summary>
    private string _username = string.Empty;

    [ObservableProperty]
    private AuthorPublicProfileVm? author;

    public ObservableCollection<TitleSummaryVm> Titles { get; } = new();

    // "You don't have to" rule: social links only render when the author actually set them —
    // there's never a hardcoded fallback URL.
    public AuthorViewModel(IJalriTiaApiClient api, INavigationService navigation, IApiBaseUrlAccessor apiBaseUrl, IUrlLauncherService urlLauncher)
    {
        _api = api;
        _navigation = navigation;
        _apiBaseUrl = apiBaseUrl;
        _urlLauncher = urlLauncher;
    }

    // The API's avatar-serving endpoint requires the integer UserId as a path token, not
    // the alt-URL.
    public string? AvatarUrl => Author is not null && Author.HasAvatar
        ? $"{_apiBaseUrl.ApiBaseUrl}api/UserManagement/GetUserAvatar/{Author.UserId}"
        : null;

    public bool HasTitles => Titles.Count > 0;

    /// <summary>
    /// False during a load and before any profile has loaded, so the empty-state message does not
    /// show while loading.
    /// </summary>
    public bool HasNoTitles => !IsBusy && Titles.Count == 0 && Author is not null;

    public bool HasBio => !string.IsNullOrWhiteSpace(Author?.Bio);

    public bool HasAnySocialLink =>
        !string.IsNullOrWhiteSpace(Author?.WebsiteUrl)
        || !string.IsNullOrWhiteSpace(Author?.TwitterUrl)
        || !string.IsNullOrWhiteSpace(Author?.LinkedInUrl);

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        Log.Information("AuthorViewModel.ApplyQueryAttributes: called with {KeyCount} query key(s): {Keys}", query.Count, string.Join(", ", query.Keys));
        // Only a non-blank string counts; a missing key, another value type or whitespace falls
        // through to the warning.
        if (query.TryGetValue("username", out var v) && v is string s && !string.IsNullOrWhiteSpace(s))
        {
            _username = s;
            // Started without awaiting because this method is synchronous; LoadAsync catches its
            // own exceptions.
            _ = LoadAndNotifyAsync(s);
            return;
        }

        Log.Warning("AuthorViewModel.ApplyQueryAttributes: no usable \"username\" key found — author profile will never load for this navigation");
    }

    [RelayCommand]
    private async Task RetryLoadAsync()
    {
        if (string.IsNullOrEmpty(_username)) return;
        await LoadAndNotifyAsync(_username);
    }

    private async Task LoadAndNotifyAsync(string username)
    {
        // RunBusyAsync returns at once if a load is already running. HasNoTitles is raised
        // afterwards because it reads IsBusy, and the base setter does not notify it.
        await RunBusyAsync(() => LoadAsync(username));
        OnPropertyChanged(nameof(HasNoTitles));
    }

    private async Task LoadAsync(string username)
    {
        try
        {
            var profile = await _api.GetAuthorProfileAsync(username);
            // Any other code, or a missing payload, shows the server message and returns before
            // Author or Titles are touched.
            if (profile.ResponseCode != "00" || profile.Response is null)
            {
                Log.Warning("AuthorViewModel.LoadAsync: GetAuthorProfile failed for username {Username} — {Code} {Message}", username, profile.ResponseCode, profile.ResponseMessage);
                ErrorMessage = profile.ResponseMessage;
                return;
            }

            Author = profile.Response;
            Log.Information("AuthorViewModel.LoadAsync: loaded username {Username} -> UserId {UserId} \"{DisplayName}\"", username, Author.UserId, Author.DisplayName);

            // AuthorUserId is already on the profile envelope (the author's own UserId); no
            // need to query by author *name* for the same value.
            var titles = await _api.ListTitlesAsync(page: 1, pageSize: 24, genreId: null, authorUserId: Author.UserId);
            // Cleared before the result check, so a failed title request leaves an empty list
            // rather than an earlier author's titles.
            Titles.Clear();
            if (titles.ResponseCode == "00" && titles.Response is not null)
            {
                foreach (var t in titles.Response.Items) Titles.Add(t);
            }

            // Both flags read Titles.Count, which the collection's own notifications do not raise.
            OnPropertyChanged(nameof(HasTitles));
            OnPropertyChanged(nameof(HasNoTitles));
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthorViewModel.LoadAsync failed for username {Username}", username);
            // Any thrown exception, from either request, shows this generic text instead of a
            // server message.
            ErrorMessage = "Could not load this author. Check your connection.";
        }
    }

    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
    {
        await _navigation.GoToAsync("titledetail", new Dictionary<string, object> { ["slug"] = title.Slug });
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenSocialLinkAsync(string? url)
    {
        // Blank or null links are ignored.
        if (!string.IsNullOrWhiteSpace(url)) await _urlLauncher.OpenAsync(url);
    }

    /// <summary>
    /// Runs on every Author change and raises each flag that reads Author. The page title falls
    /// back to "Author" when the profile is null.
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

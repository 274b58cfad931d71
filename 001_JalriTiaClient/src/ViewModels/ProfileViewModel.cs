/*
 * Backs the profile screen. It loads the signed-in user's profile, stats and wallet balance,
 * uploads an avatar, saves profile edits, upgrades the user to author, toggles dark mode, signs
 * out, and runs a two-step account deletion. Each server action first gets an access token from
 * the session service and then calls the API client. A ResponseCode of "00" counts as success;
 * otherwise the response message is shown. Replacing Profile raises a change for the computed
 * AvatarUrl, so the image link is rebuilt. Both sign-out paths and a confirmed deletion end by
 * raising SignedOut.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Configuration;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using JalriTia.Client.Services;
using JalriTia.Client.Theming;
using JalriTia.Client.Platform;
using JalriTia.Domain.Dtos.UserManagementDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class ProfileViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IWalletService _wallet;
    private readonly IThemeService _theme;
    private readonly IFilePickerService _filePicker;
    private readonly IApiBaseUrlAccessor _apiBaseUrl;
    private readonly INavigationService _navigation;
    private readonly IUrlLauncherService _urlLauncher;
    /// <summary>
    /// Raised only while the constructor copies the current theme into IsDarkMode. This stops
    /// OnIsDarkModeChanged from writing the same value back to the theme service. Later user
    /// toggles do reach the service.
    /// </summary>
    private bool _suppressThemeChange;
    /// <summary>
    /// Used as the v query value in AvatarUrl and set to the current UTC ticks on each successful
    /// profile load. A new value makes the avatar URL differ, so an image cache fetches the new
    /// picture after an upload. It is 0 until the first load.
    /// </summary>
    private long _avatarCacheBuster;

    [ObservableProperty]
    private FullUserProfileViewModel? profile;

    [ObservableProperty]
    private bool avatarUploading;

    [ObservableProperty]
    private bool isAuthor;

    [ObservableProperty]
    private int? walletBalance;

    [ObservableProperty]
    private bool isDarkMode;

    [ObservableProperty]
    private bool isDeleteAccountSheetOpen;

    [ObservableProperty]
    private string deleteConfirmationCode = string.Empty;

    [ObservableProperty]
    private bool deleteCodeSent;

    [ObservableProperty]
    private bool deletingAccount;

    [ObservableProperty]
    private string? deleteErrorMessage;

    /// <summary>Header stats row — Orders · Avg rating · Reviews (from API).</summary>
    public ObservableCollection<ProfileStatItem> Stats { get; } = new();

    public ProfileViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        IWalletService wallet,
        IThemeService theme,
        IFilePickerService filePicker,
        IApiBaseUrlAccessor apiBaseUrl,
        INavigationService navigation,
        IUrlLauncherService urlLauncher)
    {
        _api = api;
        _authSession = authSession;
        _wallet = wallet;
        _theme = theme;
        _filePicker = filePicker;
        _apiBaseUrl = apiBaseUrl;
        _navigation = navigation;
        _urlLauncher = urlLauncher;
        Title = "Profile";
        // The flag must be set before the assignment, because the generated IsDarkMode setter
        // calls OnIsDarkModeChanged straight away.
        _suppressThemeChange = true;
        IsDarkMode = _theme.IsDarkMode;
        _suppressThemeChange = false;
    }

    [RelayCommand]
    private async Task OpenAuthorTitlesAsync()
    {
        await _navigation.GoToAsync("authortitles", null);
    }

    [RelayCommand]
    private async Task OpenSupportAsync()
    {
        await _navigation.GoToAsync("support", null);
    }

    [RelayCommand]
    private async Task OpenSubscriptionAsync()
    {
        await _navigation.GoToAsync("subscription", null);
    }

    [RelayCommand]
    private async Task OpenKycAsync()
    {
        await _navigation.GoToAsync("kyc", null);
    }

    [RelayCommand]
    private async Task OpenWalletAsync()
    {
        await _navigation.GoToMainSectionAsync("wallet");
    }

    [RelayCommand]
    private async Task OpenPrivacyPolicyAsync()
    {
        await _urlLauncher.OpenAsync("https://reader-portal.example/privacy");
    }

    [RelayCommand]
    private async Task OpenTermsOfServiceAsync()
    {
        await _urlLauncher.OpenAsync("https://reader-portal.example/terms");
    }

    /// <summary>
    /// Computed on each read rather than stored. It returns null when no profile is loaded, the
    /// profile has no avatar, or there is no session. Example: user 42 with buster 638000 gives
    /// "{base}api/UserManagement/GetUserAvatar/42?v=638000". The path is appended with no
    /// separator, so the base URL needs a trailing slash.
    /// </summary>
    public string? AvatarUrl
    {
        get
        {
            var profile = Profile;
            if (profile == null || !profile.HasAvatar)
            {
                return null;
            }

            var session = _authSession.CurrentSession;
            if (session == null)
            {
                return null;
            }

            return $"{_apiBaseUrl.ApiBaseUrl}api/UserManagement/GetUserAvatar/{session.UserId}?v={_avatarCacheBuster}";
        }
    }

    /// <summary>Raised after the access token is revoked so the shell can route to Sign in.</summary>
    public event Action? SignedOut;

    /// <summary>
    /// Runs inside RunBusyAsync. A missing token or a failed or empty profile response sets
    /// ErrorMessage and returns early. In that case Profile, Stats, IsAuthor and WalletBalance keep
    /// their previous values.
    /// </summary>
    public async Task InitializeAsync()
    {
        await RunBusyAsync(async () =>
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            var response = await _api.GetMyProfileAsync(accessToken);
            if (response.ResponseCode != "00" || response.Response == null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            // The buster is bumped before Profile is assigned. Assigning Profile raises the
            // AvatarUrl change, so the URL read at that moment already carries the new value.
            _avatarCacheBuster = DateTime.UtcNow.Ticks;
            Profile = response.Response;
            // The author flag comes from the session, not from the profile response.
            IsAuthor = _authSession.CurrentSession?.IsAuthor ?? false;

            // Stats — Orders, Avg rating, Reviews (from the same profile response).
            Stats.Clear();
            // Stats is cleared first so repeated loads don't duplicate entries. Counts use "0" and
            // print whole numbers. The rating is converted to double and shown with one decimal,
            // e.g. 3.87 gives "3.9" and 4 gives "4.0".
            Stats.Add(new ProfileStatItem { Label = "ORDERS", ValueDisplay = Profile.CompletedOrders.ToString("0") });
            Stats.Add(new ProfileStatItem { Label = "AVG RATING", ValueDisplay = ((double)Profile.AverageRating).ToString("0.0") });
            Stats.Add(new ProfileStatItem { Label = "REVIEWS", ValueDisplay = Profile.TotalReviews.ToString("0") });

            // Wallet balance card.
            WalletBalance = await _wallet.GetBalanceAsync();
        });
    }

    [RelayCommand]
    private async Task UploadAvatarAsync()
    {
        // Blocks a second upload while one is running. The flag is set only after a photo is
        // picked, so cancelling the picker never changes it.
        if (AvatarUploading)
        {
            return;
        }

        try
        {
            var picked = await _filePicker.PickPhotosAsync(selectionLimit: 1);
            // Only the first picked photo is used. An empty result, such as a cancelled picker,
            // returns without any message.
            var photo = picked.FirstOrDefault();
            if (photo == null)
            {
                return;
            }

            AvatarUploading = true;
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            var upload = await _api.UploadAvatarAsync(
                photo.Bytes,
                photo.FileName,
                photo.ContentType,
                accessToken);

            if (upload.ResponseCode != "00")
            {
                ErrorMessage = upload.ResponseMessage ?? "Could not upload photo.";
                return;
            }

            // The profile is fetched again so HasAvatar and the cache buster update. If this fetch
            // fails, the old profile stays and no error is shown.
            var profile = await _api.GetMyProfileAsync(accessToken);
            if (profile.ResponseCode == "00" && profile.Response != null)
            {
                _avatarCacheBuster = DateTime.UtcNow.Ticks;
                Profile = profile.Response;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the picker, the token call or either API call end here. They are
            // logged and replaced with a generic connection message.
            Log.Error(ex, "ProfileViewModel.UploadAvatarAsync failed");
            ErrorMessage = "Could not upload photo. Check your connection.";
        }
        finally
        {
            // Runs on every exit path, including the early returns, so the upload guard is always
            // released.
            AvatarUploading = false;
        }
    }

    [RelayCommand]
    private async Task SaveProfileAsync()
    {
        // Without a loaded profile there is nothing to copy into the request, so the command does
        // nothing.
        if (Profile == null)
        {
            return;
        }

        await RunBusyAsync(async () =>
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                // A missing token returns silently; unlike InitializeAsync, no message is shown.
                return;
            }

            // Copies the current Profile fields into the update request; Country takes its value
            // from ProfileCountry. The profile is not reloaded after saving.
            var request = new UpdateProfileViewModel
            {
                FirstName = Profile.FirstName,
                Title = Profile.Title,
                Bio = Profile.Bio,
                City = Profile.City,
                StateProvince = Profile.StateProvince,
                Country = Profile.ProfileCountry,
                TimeZone = Profile.TimeZone,
                PreferredLanguage = Profile.PreferredLanguage,
                Languages = Profile.Languages,
                WebsiteUrl = Profile.WebsiteUrl,
                LinkedInUrl = Profile.LinkedInUrl,
                TwitterUrl = Profile.TwitterUrl
            };

            var response = await _api.UpdateProfileAsync(request, accessToken);
            // On success any earlier error message is cleared, so a stale error does not stay on
            // screen.
            ErrorMessage = response.ResponseCode == "00" ? null : response.ResponseMessage;
        });
    }

    [RelayCommand]
    private async Task BecomeAuthorAsync()
    {
        await RunBusyAsync(async () =>
        {
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return;
            }

            var response = await _api.BecomeAuthorAsync(accessToken);
            // On failure IsAuthor keeps its old value and the session is not refreshed.
            if (response.ResponseCode != "00")
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            // Refresh the session so the new author role is picked up before re-reading the flag.
            await _authSession.TryRefreshAccessTokenAsync();
            // Read only after the refresh has completed, so the value comes from the refreshed
            // session.
            IsAuthor = _authSession.CurrentSession?.IsAuthor ?? false;
        });
    }

    [RelayCommand]
    private async Task SignOutThisDeviceAsync()
    {
        await RunBusyAsync(async () =>
        {
            await _authSession.SignOutCurrentDeviceAsync();
            // Raised only after the sign-out call completes. If that call throws, SignedOut is not
            // raised.
            SignedOut?.Invoke();
        });
    }

    [RelayCommand]
    private async Task SignOutEverywhereAsync()
    {
        await RunBusyAsync(async () =>
        {
            await _authSession.SignOutEverywhereAsync();
            // Same order as signing out of this device: the sign-out finishes first, then
            // listeners are told.
            SignedOut?.Invoke();
        });
    }

    /// <summary>
    /// Both labels depend on DeletingAccount. OnDeletingAccountChanged raises change notifications
    /// for them because they have no backing field.
    /// </summary>
    public string RequestDeletionButtonLabel =>
        DeletingAccount ? "Sending code…" : "Send me a confirmation code";

    public string ConfirmDeletionButtonLabel =>
        DeletingAccount ? "Deleting your account…" : "Confirm account deletion";

    partial void OnProfileChanged(FullUserProfileViewModel? value)
    {
        OnPropertyChanged(nameof(AvatarUrl));
    }

    partial void OnIsDarkModeChanged(bool value)
    {
        if (_suppressThemeChange)
        {
            return;
        }

        // Applies the user's toggle to the theme service right away; there is no separate save
        // step.
        _theme.SetDarkMode(value);
    }

    partial void OnDeletingAccountChanged(bool value)
    {
        OnPropertyChanged(nameof(RequestDeletionButtonLabel));
        OnPropertyChanged(nameof(ConfirmDeletionButtonLabel));
    }

    [RelayCommand]
    private void OpenDeleteAccountSheet()
    {
        // Resets the deletion state so each opening starts at step one, with an empty code and no
        // error. Closing the sheet leaves this state alone; the next opening resets it.
        DeleteCodeSent = false;
        DeleteConfirmationCode = string.Empty;
        DeleteErrorMessage = null;
        IsDeleteAccountSheetOpen = true;
    }

    [RelayCommand]
    private void CloseDeleteAccountSheet()
    {
        IsDeleteAccountSheetOpen = false;
    }

    /// <summary>
    /// Stage 1 of account deletion — asks the server to send the user a confirmation code.
    /// </summary>
    [RelayCommand]
    private async Task RequestAccountDeletionAsync()
    {
        // With no session, or with a deletion step already running, the command returns silently.
        // The pattern also captures the session so the user id can be read below.
        if (DeletingAccount || _authSession.CurrentSession is not { } session)
        {
            return;
        }

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
        {
            // The token check comes before DeletingAccount is set, so this early return doesn't
            // need the finally block.
            DeleteErrorMessage = "Please sign in again.";
            return;
        }

        DeletingAccount = true;
        DeleteErrorMessage = null;
        try
        {
            var response = await _api.DeleteAccountAsync(
                new UserByIdViewModel { UserId = session.UserId },
                accessToken);

            if (response.ResponseCode == "00")
            {
                // Switches the sheet to step two, where the code is entered. The finally block
                // still clears DeletingAccount after this return.
                DeleteCodeSent = true;
                return;
            }

            DeleteErrorMessage = response.ResponseMessage ?? "Could not start account deletion.";
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ProfileViewModel.RequestAccountDeletionAsync failed");
            DeleteErrorMessage = "Could not reach JalriTia. Check your connection.";
        }
        finally
        {
            DeletingAccount = false;
        }
    }

    /// <summary>
    /// Stage 2 of account deletion — submits the confirmation code. On success this device's
    /// session is signed out too.
    /// </summary>
    [RelayCommand]
    private async Task ConfirmAccountDeletionAsync()
    {
        // A blank or whitespace code returns without an error message. So do a missing session and
        // a step already in progress.
        if (DeletingAccount || string.IsNullOrWhiteSpace(DeleteConfirmationCode)
            || _authSession.CurrentSession is not { } session)
        {
            return;
        }

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
        {
            DeleteErrorMessage = "Please sign in again.";
            return;
        }

        DeletingAccount = true;
        DeleteErrorMessage = null;
        try
        {
            var response = await _api.ConfirmDeleteAccountAsync(
                new ConfirmDeleteAccountViewModel
                {
                    Code = DeleteConfirmationCode,
                    UserId = (int)session.UserId
                },
                accessToken);

            if (response.ResponseCode == "00")
            {
                // On success the sheet closes first. Then this device's session is signed out and
                // SignedOut fires. If the sign-out throws, the catch below shows a connection
                // message instead.
                IsDeleteAccountSheetOpen = false;
                await _authSession.SignOutCurrentDeviceAsync();
                SignedOut?.Invoke();
                return;
            }

            DeleteErrorMessage = response.ResponseMessage ?? "Could not confirm account deletion.";
        }
        catch (Exception ex)
        {
            Log.Error(ex, "ProfileViewModel.ConfirmAccountDeletionAsync failed");
            DeleteErrorMessage = "Could not reach JalriTia. Check your connection.";
        }
        finally
        {
            // Cleared on every path, so the buttons return to their normal labels after either
            // success or failure.
            DeletingAccount = false;
        }
    }
}

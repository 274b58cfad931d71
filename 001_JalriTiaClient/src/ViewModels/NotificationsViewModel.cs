/*
 * Lists the user's notifications and lets the user mark them read and open them. Each command
 * first gets a valid access token and stops when none exists; only loading tells the user. The
 * bound Notifications collection is the shared state: loading replaces its contents, and read
 * changes re-add items so the view redraws them. Opening resolves a notification's chapter to a
 * title slug and navigates to title detail.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using System.Collections.ObjectModel;

namespace JalriTia.Client.ViewModels;

public partial class NotificationsViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    public ObservableCollection<NotificationVm> Notifications { get; } = [];

    public NotificationsViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Notifications";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task LoadNotificationsAsync()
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
                var response = await _api.ListNotificationsAsync(token);
                // Code "00" means success; any other code, or a null payload, shows the server's
                // message and keeps the current list.
                if (response.ResponseCode != "00" || response.Response is null)
                {
                    ErrorMessage = response.ResponseMessage;
                    return;
                }

                // Clearing first makes a reload replace the list rather than append to it.
                Notifications.Clear();
                foreach (var item in response.Response)
                    Notifications.Add(item);
            }
            catch (Exception ex)
            {
                // Failures are logged and shown to the user as a generic connection message.
                Log.Error(ex, "NotificationsViewModel.LoadNotificationsAsync failed");
                ErrorMessage = "Could not load notifications. Check your connection.";
            }
        });
    }

    [RelayCommand]
    private async Task MarkAllReadAsync()
    {
        var token = await _authSession.GetValidAccessTokenAsync();
        // Unlike loading, a missing token here sets no error message.
        if (token is null) return;

        try
        {
            var response = await _api.MarkAllNotificationsReadAsync(token);
            // Local flags change only after the server confirms with "00".
            if (response.ResponseCode != "00") return;

            foreach (var n in Notifications)
                n.IsRead = true;

            // Force-refresh list display.
            var snapshot = Notifications.ToList();
            // The snapshot keeps the items, since Clear empties the collection that is being
            // refilled.
            Notifications.Clear();
            foreach (var n in snapshot)
                Notifications.Add(n);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "NotificationsViewModel.MarkAllReadAsync failed");
        }
    }

    [RelayCommand]
    private async Task OpenNotificationAsync(NotificationVm notification)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null) return;

        if (!notification.IsRead)
        {
            try
            {
                await _api.MarkNotificationReadAsync(notification.Id, accessToken);
                // The flag is set only if the call did not throw; on failure the chapter is still
                // opened.
                notification.IsRead = true;

                var index = Notifications.IndexOf(notification);
                if (index >= 0)
                {
                    // Removing and reinserting at the same index keeps the order while signalling
                    // a change for this item; IndexOf gives -1 if the item is gone.
                    Notifications.RemoveAt(index);
                    Notifications.Insert(index, notification);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex,
                    "NotificationsViewModel.OpenNotificationAsync: mark-read failed for {NotificationId}",
                    notification.Id);
            }
        }

        // Notifications without a chapter stop here, with no navigation.
        if (notification.ChapterId is null) return;

        try
        {
            var chapterResponse = await _api.GetChapterContentAsync(
                notification.ChapterId.Value, accessToken);
            var titleSlug = chapterResponse.Response?.TitleSlug;
            // Navigation happens only on success with a non-empty slug, passed as the "slug"
            // parameter; otherwise the user stays on this page.
            if (chapterResponse.ResponseCode == "00" && !string.IsNullOrEmpty(titleSlug))
            {
                await _navigation.GoToAsync("titledetail",
                    new Dictionary<string, object> { ["slug"] = titleSlug });
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex,
                "NotificationsViewModel.OpenNotificationAsync: chapter lookup failed for {ChapterId}",
                notification.ChapterId);
        }
    }
}

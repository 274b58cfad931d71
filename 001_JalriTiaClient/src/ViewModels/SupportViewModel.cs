/*
 * Drives the support screen: it loads the signed-in reader's tickets, stages picked files, and
 * sends a new ticket along with those files. Every server call first asks the auth session for a
 * valid access token and stops with a sign-in message when none comes back. Loading and submitting
 * run through RunBusyAsync. A successful submission clears the form and the staged files, then
 * reloads the list inside that same busy call. Failures are logged with Serilog and shown to the
 * reader through ErrorMessage rather than thrown.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Platform;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.SupportDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

/// <summary>An attachment staged for upload with the next support ticket.</summary>
public class PendingAttachment
{
    public string FileName { get; init; } = string.Empty;
    public string MimeType { get; init; } = string.Empty;

    /// <summary>
    /// Holds the whole file in memory until the ticket is sent or the attachment is removed.
    /// </summary>
    public byte[] Bytes { get; init; } = [];
}

public partial class SupportViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IFilePickerService _filePicker;
    private readonly IHapticFeedbackService _haptics;
    private readonly INavigationService _navigation;

    /// <summary>
    /// LoadTicketsAsync rebuilds this on every load, newest first.
    /// </summary>
    public ObservableCollection<SupportTicketVm> Tickets { get; } = new();
    /// <summary>
    /// Emptied only by a successful submission, or item by item through RemoveAttachment.
    /// </summary>
    public ObservableCollection<PendingAttachment> PendingAttachments { get; } = new();

    [ObservableProperty]
    private string subject = string.Empty;

    [ObservableProperty]
    private string body = string.Empty;

    [ObservableProperty]
    private string? successMessage;

    public SupportViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        IFilePickerService filePicker,
        IHapticFeedbackService haptics,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _filePicker = filePicker;
        _haptics = haptics;
        _navigation = navigation;
        Title = "Help & Support";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    public async Task InitializeAsync() => await RunBusyAsync(LoadTicketsAsync);

    [RelayCommand]
    private async Task RefreshAsync() => await RunBusyAsync(LoadTicketsAsync);

    private async Task LoadTicketsAsync()
    {
        try
        {
            // A null token ends the load with a sign-in message and leaves Tickets untouched.
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            var response = await _api.GetMySupportTicketsAsync(accessToken);

            // Cleared only after a response arrives, so a call that throws keeps the previous
            // tickets on screen.
            Tickets.Clear();
            if (response.ResponseCode == "00" && response.Response is not null)
            {
                // Sorts by CreatedAt descending, so tickets created at 09:00, 11:00 and 10:00 are
                // listed as 11:00, 10:00, 09:00.
                foreach (var ticket in response.Response.OrderByDescending(t => t.CreatedAt))
                    Tickets.Add(ticket);
                return;
            }

            ErrorMessage = "Could not load your support tickets.";
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SupportViewModel.LoadTicketsAsync failed");
            ErrorMessage = "Could not load your support tickets.";
        }
    }

    [RelayCommand]
    private async Task PickAttachmentAsync()
    {
        try
        {
            var picked = await _filePicker.PickFilesAsync(new FilePickerRequest
            {
                Title = "Attach images or documents",
                AllowMultiple = true
            });
            // Each pick appends to the staged list, so picking the same file twice stages it
            // twice.
            foreach (var file in picked)
            {
                // An empty or null content type falls back to application/octet-stream, so every
                // staged attachment carries a MIME type.
                PendingAttachments.Add(new PendingAttachment
                {
                    FileName = file.FileName,
                    MimeType = string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType,
                    Bytes = file.Bytes
                });
            }
        }
        catch (Exception ex)
        {
            // Picker failures are only logged, and no ErrorMessage is set.
            Log.Error(ex, "SupportViewModel.PickAttachmentAsync failed");
        }
    }

    /// <summary>
    /// Removes the first entry that equals the given instance. Since PendingAttachment is a class,
    /// that is the same object the view bound to.
    /// </summary>
    [RelayCommand]
    private void RemoveAttachment(PendingAttachment attachment) => PendingAttachments.Remove(attachment);

    [RelayCommand]
    private async Task SubmitTicketAsync()
    {
        // Checked before RunBusyAsync, so whitespace-only input makes no server call. Subject and
        // Body must both contain a non-whitespace character.
        if (string.IsNullOrWhiteSpace(Subject) || string.IsNullOrWhiteSpace(Body))
        {
            ErrorMessage = "Please fill in both a subject and a description.";
            return;
        }

        await RunBusyAsync(async () =>
        {
            // Clears any earlier confirmation so it cannot appear beside a new error.
            SuccessMessage = null;
            try
            {
                var accessToken = await _authSession.GetValidAccessTokenAsync();
                if (accessToken is null)
                {
                    ErrorMessage = "Please sign in again.";
                    return;
                }

                // Copies the staged files into tuples in list order before the call is awaited.
                var attachments = PendingAttachments
                    .Select(a => (a.Bytes, a.FileName, a.MimeType))
                    .ToList();

                var response = await _api.CreateSupportTicketAsync(Subject, Body, attachments, accessToken);

                // Only a response code of "00" counts as success.
                if (response.ResponseCode == "00")
                {
                    Subject = string.Empty;
                    Body = string.Empty;
                    PendingAttachments.Clear();
                    SuccessMessage = "Ticket submitted — we'll get back to you by email.";
                    _haptics.Perform();
                    // Called directly because this code is already running inside RunBusyAsync. It
                    // runs after the form is cleared, so the new ticket appears in a freshly
                    // sorted list.
                    await LoadTicketsAsync();
                    return;
                }

                // The subject, body and attachments are kept so the reader can retry, and the
                // server's own message is shown.
                ErrorMessage = response.ResponseMessage;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SupportViewModel.SubmitTicketAsync failed");
                ErrorMessage = "Could not submit your ticket. Check your connection.";
            }
        });
    }
}

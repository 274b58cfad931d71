/*
 * View model for the support screen: it loads the signed-in user's tickets into Tickets with the
 * newest first, keeps picked files in memory as PendingAttachments, and sends subject, body and
 * attachments in one API call. Loading and submitting both run inside RunBusyAsync and first ask
 * the session for an access token. A null token sets a sign-in message and stops. A response code
 * of "00" counts as success, and a successful submit clears the draft and reloads the list. Other
 * failures are logged and shown to the user through ErrorMessage.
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

/// <summary>
/// A file attached to the draft ticket but not yet submitted. Holds the bytes in memory until the
/// user finishes and submits — the upload then goes to the server in one request.
/// </summary>
public class PendingAttachment
{
    public string FileName { get; init; } = string.Empty;
    public string MimeType { get; init; } = string.Empty;
    public byte[] Bytes { get; init; } = Array.Empty<byte>();
}

public partial class SupportViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly IFilePickerService _filePicker;
    private readonly IHapticFeedbackService _haptics;
    private readonly INavigationService _navigation;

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
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    // ── Draft form state ─────────────────────────────────────
    [ObservableProperty]
    private string subject = string.Empty;

    [ObservableProperty]
    private string body = string.Empty;

    [ObservableProperty]
    private string? successMessage;

    public ObservableCollection<PendingAttachment> PendingAttachments { get; } = new();

    // ── Previous tickets ─────────────────────────────────────
    public ObservableCollection<SupportTicketVm> Tickets { get; } = new();

    public async Task InitializeAsync()
    {
        await RunBusyAsync(LoadTicketsAsync);
    }

    [RelayCommand]
    private async Task RefreshAsync()
    {
        await RunBusyAsync(LoadTicketsAsync);
    }

    private async Task LoadTicketsAsync()
    {
        try
        {
            // Without a token no request is made, and the ticket list keeps whatever it showed
            // before.
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken is null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            var response = await _api.GetMySupportTicketsAsync(accessToken);
            // The list is cleared before the code is checked, so a non-"00" reply or a null
            // Response leaves it empty rather than stale, and no ErrorMessage is set in that case.
            Tickets.Clear();
            if (response.ResponseCode == "00" && response.Response is not null)
            {
                // Sorting is by CreatedAt descending, so a ticket created later appears above one
                // created earlier, whatever order the server sent.
                foreach (var t in response.Response.OrderByDescending(t => t.CreatedAt))
                    Tickets.Add(t);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "SupportViewModel.LoadTicketsAsync failed");
            ErrorMessage = "Could not load your support tickets.";
        }
    }

    // ── Attachments ──────────────────────────────────────────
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

            // Every picked file is appended with no duplicate check, so picking the same file
            // twice attaches it twice. If picking fails it is only logged, with no ErrorMessage
            // set.
            foreach (var file in picked)
            {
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
            Log.Error(ex, "SupportViewModel.PickAttachmentAsync failed");
        }
    }

    [RelayCommand]
    private void RemoveAttachment(PendingAttachment attachment)
    {
        // PendingAttachment does not override Equals, so this removes the exact instance passed
        // in, not another entry with the same name or bytes.
        PendingAttachments.Remove(attachment);
    }

    // ── Submit ───────────────────────────────────────────────
    [RelayCommand]
    private async Task SubmitTicketAsync()
    {
        // The check runs before any busy state or network call, so whitespace-only input such as a
        // subject of "   " is rejected at once.
        if (string.IsNullOrWhiteSpace(Subject) || string.IsNullOrWhiteSpace(Body))
        {
            ErrorMessage = "Please fill in both a subject and a description.";
            return;
        }

        await RunBusyAsync(async () =>
        {
            // The earlier success text is cleared first, so it cannot stay on screen next to a new
            // error after a retry.
            SuccessMessage = null;
            try
            {
                var accessToken = await _authSession.GetValidAccessTokenAsync();
                if (accessToken is null)
                {
                    ErrorMessage = "Please sign in again.";
                    return;
                }

                // This copies the list into tuples but reuses the same byte arrays.
                var attachments = PendingAttachments
                    .Select(a => (a.Bytes, a.FileName, a.MimeType))
                    .ToList();

                var response = await _api.CreateSupportTicketAsync(Subject, Body, attachments, accessToken);
                if (response.ResponseCode == "00")
                {
                    // The draft is cleared only on "00". On any other code the form and
                    // attachments stay so the user can retry, and the server's ResponseMessage is
                    // shown.
                    Subject = string.Empty;
                    Body = string.Empty;
                    PendingAttachments.Clear();
                    SuccessMessage = "Ticket submitted — we'll get back to you by email.";
                    _haptics.Perform();
                    // The reload runs inside the same busy call. If it fails, its own catch sets
                    // ErrorMessage while SuccessMessage stays set.
                    await LoadTicketsAsync();
                }
                else
                {
                    ErrorMessage = response.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SupportViewModel.SubmitTicketAsync failed");
                ErrorMessage = "Could not submit your ticket. Check your connection.";
            }
        });
    }
}

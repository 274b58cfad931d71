/*
 * Lets an author edit one chapter's title, text and note. Navigation passes a chapter id in the
 * query, which is stored and starts a load that fills the bound properties. Saving reads those
 * same properties back into an update request for the stored id. Each load or save first gets a
 * fresh access token and stops with a sign-in message if none is returned. Only the "00" response
 * code counts as success.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class AuthorQuickEditViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;
    /// <summary>
    /// Set only from the "chapterId" query value. It stays 0 if the page opens without one, and
    /// SaveAsync sends whatever value it holds.
    /// </summary>
    private long _chapterId;

    [ObservableProperty]
    private string chapterTitle = string.Empty;

    [ObservableProperty]
    private string contentHtml = string.Empty;

    [ObservableProperty]
    private string? chapterNote;

    /// <summary>
    /// True only after a save returns "00". A rejected save resets it to false, but a missing token
    /// or a thrown exception leaves it unchanged.
    /// </summary>
    [ObservableProperty]
    private bool saveSucceeded;

    public AuthorQuickEditViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Edit chapter";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("chapterId", out var value))
        {
            // Convert.ToInt64 runs here, before any try block, so a non-numeric value throws out
            // of this method instead of setting ErrorMessage.
            _chapterId = Convert.ToInt64(value);
            // The task is discarded, so this method returns before the fields are filled.
            // Exceptions from the API call are caught inside LoadAsync.
            _ = RunBusyAsync(LoadAsync);
        }
    }

    private async Task LoadAsync()
    {
        var token = await _authSession.GetValidAccessTokenAsync();
        if (token is null)
        {
            ErrorMessage = "Please sign in again.";
            return;
        }

        try
        {
            var response = await _api.GetChapterDetailForAuthorAsync(_chapterId, token);

            // A non-"00" code or an empty payload both show the server's message and leave the
            // previous field values in place.
            if (response.ResponseCode != "00" || response.Response is null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            // A null title becomes an empty string so the bound title is never null. Text and note
            // are copied as they are.
            ChapterTitle = response.Response.Title ?? string.Empty;
            ContentHtml = response.Response.ContentText;
            ChapterNote = response.Response.ChapterNote;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthorQuickEditViewModel.LoadAsync failed for chapter {ChapterId}", _chapterId);
            ErrorMessage = "Could not load this chapter.";
        }
    }

    [RelayCommand]
    private async Task SaveAsync()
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
                // The request is built from the current bound values, so whatever the user typed
                // is sent, including an empty title.
                var request = new Domain.Dtos.ContentDtos.UpdateChapterViewModel
                {
                    ChapterId = _chapterId,
                    Title = ChapterTitle,
                    ContentText = ContentHtml,
                    ChapterNote = ChapterNote,
                };

                var response = await _api.UpdateChapterAsync(request, token);

                if (response.ResponseCode == "00")
                {
                    SaveSucceeded = true;
                    // Clears any error left over from an earlier failed load or save.
                    ErrorMessage = null;
                }
                else
                {
                    SaveSucceeded = false;
                    ErrorMessage = response.ResponseMessage;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AuthorQuickEditViewModel.SaveAsync failed for chapter {ChapterId}", _chapterId);
                ErrorMessage = "Could not save changes. Check your connection.";
            }
        });
    }
}

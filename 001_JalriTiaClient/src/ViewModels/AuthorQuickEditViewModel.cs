/*
 * Loads one chapter for its author, lets its title, text and note be edited, and sends the changes
 * back. Navigation supplies the chapter id through ApplyQueryAttributes, which stores it in
 * _chapterId and starts the load. SaveAsync later reuses that same id, so a save targets the
 * chapter that was loaded. Load and save both fetch a valid access token first and stop with a
 * sign-in message when none is available. Both turn failure codes and thrown exceptions into
 * ErrorMessage text.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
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
    /// Set only by ApplyQueryAttributes, and stays 0 until a "chapterId" query value arrives.
    /// </summary>
    private long _chapterId;

    [ObservableProperty]
    private string chapterTitle = string.Empty;

    [ObservableProperty]
    private string contentHtml = string.Empty;

    [ObservableProperty]
    private string? chapterNote;

    /// <summary>
    /// Reflects whether the last completed save reply carried code "00".
    /// </summary>
    [ObservableProperty]
    private bool saveSucceeded;

    public AuthorQuickEditViewModel(IJalriTiaApiClient api, IAuthSessionService authSession, INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Edit chapter";
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("chapterId", out var id))
        {
            // Convert.ToInt64 accepts the boxed long sent by the title detail screen as well as a
            // numeric string. A non-numeric value throws here, before any load starts.
            _chapterId = Convert.ToInt64(id);
            // The load is not awaited because this method is synchronous. LoadAsync catches API
            // failures itself, so they surface as ErrorMessage.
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
            // Only code "00" with a payload counts as success. Any other reply leaves the editor
            // fields unchanged and shows the server's message.
            if (response.ResponseCode != "00" || response.Response is null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            var chapter = response.Response;
            // A null title becomes an empty string so the bound field never holds null.
            ChapterTitle = chapter.Title ?? string.Empty;
            ContentHtml = chapter.ContentText;
            ChapterNote = chapter.ChapterNote;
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
                var request = new UpdateChapterViewModel
                {
                    ChapterId = _chapterId,
                    Title = ChapterTitle,
                    ContentText = ContentHtml,
                    ChapterNote = ChapterNote,
                };

                var response = await _api.UpdateChapterAsync(request, token);
                SaveSucceeded = response.ResponseCode == "00";
                // A successful save clears any earlier error message.
                ErrorMessage = SaveSucceeded ? null : response.ResponseMessage;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AuthorQuickEditViewModel.SaveAsync failed for chapter {ChapterId}", _chapterId);
                ErrorMessage = "Could not save changes. Check your connection.";
            }
        });
    }
}

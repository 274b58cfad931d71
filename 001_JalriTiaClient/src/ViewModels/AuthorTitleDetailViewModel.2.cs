/*
 * Shows one of the author's titles with its chapters listed across all editions. A "titleId" query
 * value triggers a load that stores the title details and flattens every edition's chapters into
 * ChapterRows. Picking a row navigates to the quick-edit page and passes that chapter's id.
 */
using System.Collections.ObjectModel;
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

/// <summary>
/// One flat row per chapter. It carries its edition's format so a single list can mix chapters from
/// several editions.
/// </summary>
public class AuthorChapterRow
{
    public long ChapterId { get; set; }
    public string EditionFormat { get; set; } = string.Empty;
    public string ChapterLabel { get; set; } = string.Empty;
    public bool IsPublished { get; set; }
}

public partial class AuthorTitleDetailViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    [ObservableProperty]
    private TitleDetailsVm? titleDetails;

    public ObservableCollection<AuthorChapterRow> ChapterRows { get; } = new();

    public AuthorTitleDetailViewModel(
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenChapterAsync(AuthorChapterRow row)
    {
        // The "chapterId" key must match the key that
        // AuthorQuickEditViewModel.ApplyQueryAttributes reads.
        await _navigation.GoToAsync("authorquickedit", new Dictionary<string, object>
        {
            ["chapterId"] = row.ChapterId
        });
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("titleId", out var value))
        {
            // The title id is not kept in a field, so the page reloads only when a new query
            // arrives.
            _ = RunBusyAsync(() => LoadAsync(Convert.ToInt64(value)));
        }
    }

    private async Task LoadAsync(long titleId)
    {
        var token = await _authSession.GetValidAccessTokenAsync();

        if (token is null)
        {
            ErrorMessage = "Please sign in again.";
            return;
        }

        try
        {
            var response = await _api.GetTitleDetailForAuthorAsync(titleId, token);

            if (response.ResponseCode != "00" || response.Response is null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            TitleDetails = response.Response;
            // Replaces the page title with the work's name.
            Title = response.Response.Name;

            // Cleared only after a successful response, so reloading never duplicates rows. On
            // failure, rows from the previous load stay.
            ChapterRows.Clear();
            foreach (var edition in response.Response.Editions)
            {
                foreach (var chapter in edition.Chapters)
                {
                    // Rows follow the order editions and chapters arrive in. For example, Index 3
                    // with title "Storm" gives "3. Storm". A blank or whitespace title gives
                    // "Chapter 3".
                    ChapterRows.Add(new AuthorChapterRow
                    {
                        ChapterId = chapter.Id,
                        EditionFormat = edition.Format,
                        ChapterLabel = string.IsNullOrWhiteSpace(chapter.Title)
                            ? $"Chapter {chapter.Index}"
                            : $"{chapter.Index}. {chapter.Title}",
                        IsPublished = chapter.IsPublished
                    });
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AuthorTitleDetailViewModel.LoadAsync failed for title {TitleId}", titleId);
            ErrorMessage = "Could not load this title.";
        }
    }
}

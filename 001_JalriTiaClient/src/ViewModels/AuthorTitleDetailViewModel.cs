/*
 * Shows one of the author's titles with every chapter of every edition flattened into a single
 * list. Navigation passes a "titleId" that ApplyQueryAttributes hands to LoadAsync. On success,
 * the title details and the rebuilt ChapterRows replace what was shown. Picking a row sends its
 * chapter id to the quick edit screen under the "chapterId" key that AuthorQuickEditViewModel
 * reads.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using System.Collections.ObjectModel;

namespace JalriTia.Client.ViewModels;

/// <summary>
/// One display row per chapter. It carries the format of the edition the chapter belongs to, so
/// chapters from different editions can share one list.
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

    public AuthorTitleDetailViewModel(IJalriTiaApiClient api, IAuthSessionService authSession, INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
    }

    [RelayCommand]
    private async Task GoBackAsync()
    {
        await _navigation.GoBackAsync();
    }

    [RelayCommand]
    private async Task OpenChapterAsync(AuthorChapterRow row)
    {
        // This key must match the one AuthorQuickEditViewModel.ApplyQueryAttributes looks up, or
        // the editor opens without loading anything.
        await _navigation.GoToAsync("authorquickedit", new Dictionary<string, object>
        {
            ["chapterId"] = row.ChapterId,
        });
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("titleId", out var id))
        {
            // This call is not awaited. With no "titleId" in the query nothing loads, and the
            // shown data stays as it was.
            _ = RunBusyAsync(() => LoadAsync(Convert.ToInt64(id)));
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
            // The page heading takes the title's name.
            Title = TitleDetails.Name;

            // Rows are cleared only after a successful reply, so a failed reload keeps the
            // previous list. Clearing also prevents duplicate rows when the screen loads again.
            ChapterRows.Clear();
            // Rows follow edition order, then chapter order within each edition, as returned by
            // the API.
            foreach (var edition in TitleDetails.Editions)
            {
                foreach (var chapter in edition.Chapters)
                {
                    ChapterRows.Add(new AuthorChapterRow
                    {
                        ChapterId = chapter.Id,
                        EditionFormat = edition.Format,
                        ChapterLabel = string.IsNullOrWhiteSpace(chapter.Title)
                            ? $"Chapter {chapter.Index}"
                            : $"{chapter.Index}. {chapter.Title}",
                        IsPublished = chapter.IsPublished,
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

/*
 * Builds the Library screen's state: one card per edition from the local library store, plus a
 * wishlist fetched from the server. LoadAsync reads the local rows and, when a valid access token
 * exists, merges newer server reading progress through MergeServerReadingProgressAsync, which also
 * writes those rows back to the store. It then groups the rows by edition, refills Entries, and
 * refills Wishlist. RestorePurchasesAsync compares server entitlements with the edition ids
 * already stored, writes a first-chapter row for each missing edition, and reloads. The other
 * commands navigate to title or reader routes, remove a wishlist title once the server reports
 * success, or delete an offline copy and rewrite its row.
 */
using JalriTia.Client.Auth;
using System.Linq;
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class LibraryViewModel : BaseViewModel
{
    private readonly ILocalLibraryStore _library;
    private readonly ILocalContentVaultService _vault;
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    public ObservableCollection<LocalLibraryEntry> Entries { get; } = new();
    public ObservableCollection<TitleSummaryVm> Wishlist { get; } = new();

    [ObservableProperty] private int  columnCount    = 2;
    [ObservableProperty] private double cardCoverHeight = 140.0;
    /// <summary>
    /// Holds the outcome text of the last restore run and is cleared at the start of each run.
    /// </summary>
    [ObservableProperty] private string? restoreStatusMessage;

    public LibraryViewModel(
        ILocalLibraryStore library,
        ILocalContentVaultService vault,
        IJalriTiaApiClient api,
        IAuthSessionService authSession,
        INavigationService navigation)
    {
        _library     = library;
        _vault       = vault;
        _api         = api;
        _authSession = authSession;
        _navigation  = navigation;
        Title        = "Library";
    }

    /// <summary>
    /// InitializeAsync and RefreshAsync run the same LoadAsync through the base class's
    /// RunBusyAsync.
    /// </summary>
    public async Task InitializeAsync() => await RunBusyAsync(LoadAsync);

    [RelayCommand]
    private async Task RefreshAsync() => await RunBusyAsync(LoadAsync);

    /// <summary>Pulls entitlements down from the server and fills in any book found there that
    /// isn't already in the local store, so a reinstall or a new phone doesn't strand
    /// already-purchased content.</summary>
    [RelayCommand]
    private async Task RestorePurchasesAsync() => await RunBusyAsync(async () =>
    {
        // Cleared first so that a message from an earlier run doesn't stay on screen when this run
        // returns early or fails.
        RestoreStatusMessage = null;

        var accessToken = await _authSession.GetValidAccessTokenAsync();
        // With no token the method sets ErrorMessage and returns before any server call is made.
        if (accessToken is null)
        {
            ErrorMessage = "Please sign in again.";
            return;
        }

        try
        {
            var entitlementsResult = await _api.GetMyEntitlementsAsync(accessToken);
            // "00" is the only response code treated as success. Any other code, or a null
            // payload, shows the server's message or a fallback text.
            if (entitlementsResult.ResponseCode != "00"
                || entitlementsResult.Response is null)
            {
                ErrorMessage = entitlementsResult.ResponseMessage ?? "Could not check your purchases.";
                return;
            }

            // Ownership is matched by EditionId, so any local row for an edition counts as known.
            // For example, if chapters 3 and 7 of edition E are stored, an entitlement for E is
            // not treated as missing.
            var alreadyKnownEditionIds = (await _library.GetAllAsync()).Select(e => e.EditionId).ToHashSet();
            var missing = entitlementsResult.Response
                .Where(e => !alreadyKnownEditionIds.Contains(e.EditionId))
                .ToList();

            if (missing.Count == 0)
            {
                RestoreStatusMessage = "Everything you own is already in your Library.";
                return;
            }

            var restored = 0;
            foreach (var entitlement in missing)
            {
                // One title at a time is fine — a library of dozens, not thousands, and this only
                // runs once per explicit tap.
                var detailsResult = await _api.GetTitleDetailsAsync(entitlement.TitleSlug, accessToken);
                // The details response code is not checked. A null Response, an edition with no
                // matching Id, or no chapters leaves firstChapter null, and that entitlement is
                // skipped without being counted.
                var edition = detailsResult.Response?.Editions.FirstOrDefault(e => e.Id == entitlement.EditionId);
                // The chapter with the lowest Index is chosen, so a restored book opens at its
                // start.
                var firstChapter = edition?.Chapters.OrderBy(c => c.Index).FirstOrDefault();
                if (firstChapter is null)
                {
                    continue;
                }

                // LastTouchedAtUtc takes the first-acquired time, so LoadAsync sorts restored
                // cards by purchase time among the other cards.
                await _library.UpsertAsync(new LocalLibraryEntry
                {
                    ChapterId      = firstChapter.Id,
                    TitleId        = entitlement.TitleId,
                    TitleSlug      = entitlement.TitleSlug,
                    TitleName      = entitlement.TitleName,
                    EditionId      = entitlement.EditionId,
                    ChapterIndex   = firstChapter.Index,
                    ChapterTitle   = firstChapter.Title,
                    EditionFormat  = entitlement.Format,
                    IsFree         = firstChapter.IsFree,
                    LastTouchedAtUtc = entitlement.FirstAcquiredAt,
                });
                restored++;
            }

            // Example: restored = 1 gives "Restored 1 book…", and 3 gives "books". If every
            // missing edition lacked a first chapter, restored stays 0 and the message is "Nothing
            // new to restore."
            RestoreStatusMessage = restored > 0
                ? $"Restored {restored} book{(restored == 1 ? "" : "s")} to your Library."
                : "Nothing new to restore.";

            // Called directly rather than through RunBusyAsync because this code already runs
            // inside the busy wrapper.
            await LoadAsync();
        }
        catch (Exception ex)
        {
            // This catches failures from any call in the loop. Rows upserted before the failure
            // stay in the store, but the shelf is not reloaded.
            Log.Error(ex, "LibraryViewModel.RestorePurchasesAsync failed");
            ErrorMessage = "Could not restore your purchases. Check your connection.";
        }
    });

    private async Task LoadAsync()
    {
        // Materialised as a List because the merge step takes and returns a List.
        var all = (await _library.GetAllAsync()).ToList();

        // Merge in progress the other apps have synced to the server but this phone has never
        // seen directly — otherwise a book read elsewhere, or on a fresh install, just doesn't
        // exist in this Library shelf. Anonymous browsing (no valid token) gets nothing new here.
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is not null)
        {
            // The merged list replaces the local one. If the merge fails, it hands back the local
            // list unchanged.
            all = await MergeServerReadingProgressAsync(all, accessToken);
        }

        // Exactly one card per edition — picks up whichever chapter was opened most recently.
        var latestPerEdition = all
            .GroupBy(e => e.EditionId)
            .Select(g => g.OrderByDescending(e => e.LastTouchedAtUtc).First())
            .OrderByDescending(e => e.LastTouchedAtUtc)
            .ToList();

        Log.Information(
            "LibraryViewModel.LoadAsync: {TotalEntries} total entries, {CardCount} cards after grouping by edition: {Cards}",
            all.Count,
            latestPerEdition.Count,
            string.Join(", ", latestPerEdition.Select(e => $"[ChapterId={e.ChapterId} TitleId={e.TitleId} EditionId={e.EditionId} \"{e.TitleName}\" Chapter={e.ChapterIndex} TouchedUtc={e.LastTouchedAtUtc:O}]")));

        // Example: edition E has chapter 2 touched at 10:00 and chapter 5 touched at 11:00. That
        // yields one card for chapter 5, and cards are listed newest first.
        Entries.Clear();
        foreach (var e in latestPerEdition)
        {
            Entries.Add(e);
        }

        // Wishlist is server-backed rather than device-local.
        if (accessToken is null)
        {
            // Without a token the wishlist request is never made.
            return;
        }

        try
        {
            var result = await _api.GetMyWishlistAsync(accessToken);
            // The list is cleared only after the request returns. A thrown exception leaves the
            // previous list in place, while a non-"00" response leaves it empty.
            Wishlist.Clear();
            if (result.ResponseCode == "00" && result.Response is not null)
            {
                foreach (var title in result.Response)
                {
                    Wishlist.Add(title);
                }
            }
        }
        catch (Exception ex)
        {
            // A wishlist failure is only logged; Entries has already been refilled by this point.
            Log.Error(ex, "LibraryViewModel.LoadAsync: failed to load wishlist");
        }
    }

    /// <summary>Upserts any chapter the server knows the current user has read that this phone
    /// doesn't already have a local row for (or has an older touch time for). Local-only state
    /// such as the offline copy and chapter links is carried over from the existing row.</summary>
    private async Task<List<LocalLibraryEntry>> MergeServerReadingProgressAsync(
        List<LocalLibraryEntry> localEntries,
        string accessToken)
    {
        try
        {
            var serverResult = await _api.GetMyReadingProgressAsync(accessToken);
            if (serverResult.ResponseCode != "00"
                || serverResult.Response is null)
            {
                // On a failed response nothing is written to the store.
                return localEntries;
            }

            // Assumes one local row per ChapterId. A duplicate makes ToDictionary throw, which the
            // catch turns into returning the local list.
            var byChapterId = localEntries.ToDictionary(e => e.ChapterId);
            var newRows = new List<LocalLibraryEntry>();

            foreach (var serverEntry in serverResult.Response)
            {
                // Only bring in a chapter this phone doesn't already know about, or where the
                // server has read MORE recently than local — never clobber local state with
                // an older server snapshot.
                if (byChapterId.TryGetValue(serverEntry.ChapterId, out var existing)
                    && existing.LastTouchedAtUtc >= serverEntry.LastTouchedAtUtc)
                {
                    // On equal timestamps the local row wins.
                    continue;
                }

                // Every field in the new row comes from the server except the chapter links,
                // offline flag and offline expiry. For a chapter with no local row, existing is
                // null, so the row is not downloaded and has null links and expiry.
                var row = new LocalLibraryEntry
                {
                    ChapterId              = serverEntry.ChapterId,
                    TitleId                = serverEntry.TitleId,
                    TitleSlug              = serverEntry.TitleSlug,
                    TitleName              = serverEntry.TitleName,
                    EditionId              = serverEntry.EditionId,
                    ChapterIndex           = serverEntry.ChapterIndex,
                    ChapterTitle           = serverEntry.ChapterTitle,
                    EditionFormat          = serverEntry.EditionFormat,
                    PreviousChapterId      = existing?.PreviousChapterId,
                    NextChapterId          = existing?.NextChapterId,
                    IsFree                 = serverEntry.IsFree,
                    IsDownloadedOffline    = existing?.IsDownloadedOffline ?? false,
                    ScrollProgressFraction = serverEntry.ScrollProgressFraction,
                    LastReadPageIndex      = serverEntry.LastReadPageIndex,
                    LastReadPageCount      = serverEntry.LastReadPageCount,
                    LastTouchedAtUtc       = serverEntry.LastTouchedAtUtc,
                    OfflineExpiresAtUtc    = existing?.OfflineExpiresAtUtc,
                };

                // Replacing the dictionary value makes the returned list hold the server row
                // instead of the older local one.
                byChapterId[serverEntry.ChapterId] = row;
                newRows.Add(row);
            }

            // Rows are written only after the whole response is processed. If one upsert throws,
            // earlier writes persist, but the caller gets the original local list.
            foreach (var row in newRows)
            {
                await _library.UpsertAsync(row);
            }

            // The order follows the dictionary; LoadAsync re-sorts the rows anyway.
            return byChapterId.Values.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LibraryViewModel.MergeServerReadingProgressAsync failed");
            return localEntries; // never let a server hiccup blank out the whole Library shelf
        }
    }

    [RelayCommand]
    private async Task RemoveFromWishlistAsync(TitleSummaryVm title)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken is null)
        {
            return;
        }

        try
        {
            var result = await _api.RemoveFromWishlistAsync(
                new JalriTia.Domain.Dtos.WishlistDtos.RemoveFromWishlistViewModel { TitleId = title.Id },
                accessToken);

            if (result.ResponseCode == "00")
            {
                // The card is removed locally only on "00"; any other code leaves it in place.
                Wishlist.Remove(title);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LibraryViewModel.RemoveFromWishlistAsync failed for title {TitleId}", title.Id);
        }
    }

    /// <summary>Tap on a wishlist card → the title detail page.</summary>
    [RelayCommand]
    private async Task OpenTitleAsync(TitleSummaryVm title)
        => await _navigation.GoToAsync("titledetail", new Dictionary<string, object>
        {
            ["slug"] = title.Slug,
        });

    [RelayCommand]
    private async Task OpenEntryAsync(LocalLibraryEntry entry)
    {
        // The reader route depends on the edition format, so different formats open different
        // reader pages.
        var route = ChapterRouteResolver.ResolveReaderRoute(entry.EditionFormat);
        // These keys are the parameters the reader page receives; renaming any of them breaks that
        // handoff.
        await _navigation.GoToAsync(route, new Dictionary<string, object>
        {
            ["chapterId"]     = entry.ChapterId,
            ["titleId"]       = entry.TitleId,
            ["editionId"]     = entry.EditionId,
            ["chapterIndex"]  = entry.ChapterIndex,
            ["titleName"]     = entry.TitleName,
            ["titleSlug"]     = entry.TitleSlug,
            ["editionFormat"] = entry.EditionFormat,
        });
    }

    [RelayCommand]
    private async Task RemoveDownloadAsync(LocalLibraryEntry entry)
    {
        try
        {
            // The vault copy is removed first. If that throws, the entry's flags and its stored
            // row stay unchanged.
            await _vault.RemoveAsync(entry.ChapterId);
            // This mutates the same instance held in Entries before it is saved back to the store.
            entry.IsDownloadedOffline = false;
            entry.OfflineExpiresAtUtc = null;
            await _library.UpsertAsync(entry);

            var index = Entries.IndexOf(entry);
            if (index >= 0)
            {
                Entries[index] = entry; // force card to re-render with updated badge state
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "LibraryViewModel.RemoveDownloadAsync failed for chapter {ChapterId}", entry.ChapterId);
            // Unlike the wishlist handlers, this failure is shown to the user as well as logged.
            ErrorMessage = "Could not remove the offline copy.";
        }
    }
}

/*
 * Backs a comments screen for one chapter, and optionally one paragraph, that is opened with
 * navigation query values. It loads comment threads from the API into the shared `Threads` list
 * and lets the user post, reply, like and delete. Each API action first gets an access token, and
 * a null token stops the action before any request is made. Changes to a thread's replies are made
 * visible by removing that thread and inserting it again at the same index. `ApplyQueryAttributes`
 * sets the chapter and paragraph values that every later request uses, so it has to run before
 * loading.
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

public partial class CommentsViewModel : BaseViewModel, IQueryAttributable
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;
    /// <summary>
    /// Set only from the navigation query; if `chapterId` is never passed, requests go out with 0.
    /// </summary>
    private long _chapterId;
    /// <summary>
    /// Null means no paragraph filter; when set, it is sent with both list and post requests, so
    /// new comments share the paragraph's scope.
    /// </summary>
    private int? _paragraphIndex;

    public ObservableCollection<CommentThreadVm> Threads { get; } = new();

    [ObservableProperty] private string newCommentText = string.Empty;
    [ObservableProperty] private CommentVm? replyingTo;
    [ObservableProperty] private string? passageText;

    public CommentsViewModel(IJalriTiaApiClient api, IAuthSessionService authSession, INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Comments";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    /// <summary>
    /// This is a computed property, so every place that assigns `ReplyingTo` raises its change
    /// notification by hand.
    /// </summary>
    public bool IsReplying => ReplyingTo != null;
    public bool HasPassageContext => !string.IsNullOrEmpty(PassageText);

    /// <summary>
    /// Generated hook for `PassageText` changes; without it, bindings to `HasPassageContext` would
    /// never refresh.
    /// </summary>
    partial void OnPassageTextChanged(string? value) => OnPropertyChanged(nameof(HasPassageContext));

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("chapterId", out var c))
        {
            // `Convert.ToInt64` accepts numeric or numeric-string values; a non-numeric string
            // throws `FormatException`.
            _chapterId = Convert.ToInt64(c);
        }

        if (query.TryGetValue("paragraphIndex", out var p))
        {
            _paragraphIndex = Convert.ToInt32(p);
        }

        // A value that is not a string is ignored and leaves the previous passage text in place.
        if (query.TryGetValue("passageText", out var t) && t is string s)
        {
            PassageText = s;
        }

        // Not awaited, so loading runs after this method returns; the fields above are assigned
        // first so the request uses them.
        RunBusyAsync(LoadCommentsAsync);
    }

    [RelayCommand]
    private async Task LoadCommentsAsync()
    {
        var token = await _authSession.GetValidAccessTokenAsync();
        if (token == null)
        {
            ErrorMessage = "Please sign in again.";
            return;
        }

        try
        {
            var response = await _api.ListCommentsAsync(_chapterId, _paragraphIndex, token);
            // Success means code "00" with a non-null body; otherwise the server message is shown
            // and the current threads stay as they are.
            if (response.ResponseCode != "00" || response.Response == null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            // The list is cleared only after a successful response, so a failed reload keeps the
            // old threads on screen.
            Threads.Clear();
            foreach (var thread in response.Response)
            {
                Threads.Add(thread);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "CommentsViewModel.LoadCommentsAsync failed for chapter {ChapterId}", _chapterId);
            ErrorMessage = "Could not load comments. Check your connection.";
        }
    }

    [RelayCommand]
    private void StartReply(CommentVm comment)
    {
        ReplyingTo = comment;
        OnPropertyChanged(nameof(IsReplying));
    }

    [RelayCommand]
    private void CancelReply()
    {
        ReplyingTo = null;
        OnPropertyChanged(nameof(IsReplying));
    }

    [RelayCommand]
    private async Task PostCommentAsync()
    {
        // Input made only of whitespace, such as "  ", trims to empty and is silently ignored.
        var text = NewCommentText.Trim();
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        await RunBusyAsync(async () =>
        {
            var token = await _authSession.GetValidAccessTokenAsync();
            if (token == null)
            {
                ErrorMessage = "Please sign in again.";
                return;
            }

            // `ParentCommentId` is null for a top-level comment, otherwise the Id of the comment
            // being answered.
            var payload = new PostCommentViewModel
            {
                ChapterId = _chapterId,
                Text = text,
                ParentCommentId = ReplyingTo?.Id,
                ParagraphIndex = _paragraphIndex
            };

            var response = await _api.PostCommentAsync(payload, token);
            if (response.ResponseCode != "00" || response.Response == null)
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            if (ReplyingTo != null)
            {
                // Replying to a reply resolves to the thread that contains it, so the new comment
                // is added to that thread's flat `Replies` list.
                var thread = Threads.FirstOrDefault(t => t.Id == ReplyingTo.Id)
                             ?? Threads.FirstOrDefault(t => t.Replies.Any(r => r.Id == ReplyingTo.Id));
                // If no thread matches, the server accepted the reply but it is not shown until
                // the next load.
                thread?.Replies.Add(response.Response);
                // Force re-render by replacing the item via remove/insert
                if (thread != null)
                {
                    var idx = Threads.IndexOf(thread);
                    if (idx >= 0)
                    {
                        Threads.RemoveAt(idx);
                        Threads.Insert(idx, thread);
                    }
                }
            }
            else
            {
                // A new top-level comment goes first in the list, built from the response fields
                // and starting with no replies.
                Threads.Insert(0, new CommentThreadVm
                {
                    Id = response.Response.Id,
                    UserId = response.Response.UserId,
                    UserName = response.Response.UserName,
                    Text = response.Response.Text,
                    CreatedAtUtc = response.Response.CreatedAtUtc,
                    LikeCount = response.Response.LikeCount,
                    LikedByMe = response.Response.LikedByMe,
                    IsMine = response.Response.IsMine,
                    RoleBadge = response.Response.RoleBadge,
                    CanDelete = response.Response.CanDelete
                });
            }

            // Reset only after success; on failure the text and reply target remain so the user
            // can retry.
            NewCommentText = string.Empty;
            ReplyingTo = null;
            OnPropertyChanged(nameof(IsReplying));
        });
    }

    [RelayCommand]
    private async Task ToggleLikeAsync(CommentVm comment)
    {
        // With no token, the like is skipped without showing an error message.
        var token = await _authSession.GetValidAccessTokenAsync();
        if (token == null)
        {
            return;
        }

        try
        {
            var response = await _api.ToggleCommentLikeAsync(comment.Id, token);
            if (response.ResponseCode == "00" && response.Response != null)
            {
                // Values from the server are applied instead of flipping locally, so the count and
                // state match the server.
                comment.LikedByMe = response.Response.LikedByMe;
                comment.LikeCount = response.Response.LikeCount;
                // Refresh thread to reflect change
                RefreshThreadContaining(comment.Id);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "CommentsViewModel.ToggleLikeAsync failed for comment {CommentId}", comment.Id);
        }
    }

    [RelayCommand]
    private async Task DeleteCommentAsync(CommentVm comment)
    {
        var token = await _authSession.GetValidAccessTokenAsync();
        if (token == null)
        {
            return;
        }

        try
        {
            // Only the response code is checked here; delete needs no response body.
            var response = await _api.DeleteCommentAsync(comment.Id, token);
            if (response.ResponseCode != "00")
            {
                ErrorMessage = response.ResponseMessage;
                return;
            }

            // Remove from Threads: either the thread itself or a reply inside a thread
            var thread = Threads.FirstOrDefault(t => t.Id == comment.Id);
            if (thread != null)
            {
                // Removing a top-level thread also removes its replies from view.
                Threads.Remove(thread);
            }
            else
            {
                // Not a thread root, so the comment is looked up among each thread's replies.
                var parentThread = Threads.FirstOrDefault(t => t.Replies.Any(r => r.Id == comment.Id));
                var reply = parentThread?.Replies.FirstOrDefault(r => r.Id == comment.Id);
                if (parentThread != null && reply != null)
                {
                    parentThread.Replies.Remove(reply);
                    // Force re-render
                    RefreshThreadContaining(parentThread.Id);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "CommentsViewModel.DeleteCommentAsync failed for comment {CommentId}", comment.Id);
            ErrorMessage = "Could not delete comment. Check your connection.";
        }
    }

    /// <summary>
    /// Finds the first thread whose own Id or one of its replies' Ids matches, then removes and
    /// reinserts that same object at the same index. This raises remove and add notifications so a
    /// bound list redraws the item. If nothing matches, it does nothing.
    /// </summary>
    private void RefreshThreadContaining(long commentId)
    {
        var idx = -1;
        CommentThreadVm? found = null;
        for (var i = 0; i < Threads.Count; i++)
        {
            // Example: with threads A (Id 5) and B (Id 9, with reply 12), commentId 12 gives idx
            // 1, and B is reinserted at index 1.
            if (Threads[i].Id == commentId || Threads[i].Replies.Any(r => r.Id == commentId))
            {
                idx = i;
                found = Threads[i];
                break;
            }
        }

        if (found != null && idx >= 0)
        {
            Threads.RemoveAt(idx);
            Threads.Insert(idx, found);
        }
    }
}

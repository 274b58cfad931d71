/*
 * Typed client over the JalriTia HTTP API: each public method builds a relative URL, an optional
 * query string and a JSON or multipart body for one endpoint, sends it through the shared
 * HttpClient and turns the reply into a response DTO. Anonymous calls go straight to the
 * HttpClient. Signed-in calls take the caller's access token on each call and pass through
 * ApplyAuthAsync, which adds the bearer header and, when an act-as provider supplies an author id,
 * the X-Act-As-Author header. JSON-bodied and query-only signed-in calls go through
 * SendAuthenticatedAsync, which resends GET requests on transient failures or 5xx replies, while
 * multipart uploads are sent once. Nearly every reply ends in ReadAsync, which maps a 401, an
 * unreadable body or an empty body to a response object with a code and a message instead of
 * throwing, so callers check ResponseCode; transport exceptions still propagate.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos;
using JalriTia.Domain.Dtos.AccountabilityDtos;
using JalriTia.Domain.Dtos.AssistedPublishingDtos;
using JalriTia.Domain.Dtos.AuditDtos;
using JalriTia.Domain.Dtos.CartDtos;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.EarningsDtos;
using JalriTia.Domain.Dtos.KycDtos;
using JalriTia.Domain.Dtos.LedgerDtos;
using JalriTia.Domain.Dtos.MarketplaceDtos;
using JalriTia.Domain.Dtos.PartnerDtos;
using JalriTia.Domain.Dtos.PayoutDtos;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.Dtos.PlatformSettingsDtos;
using JalriTia.Domain.Dtos.SubscriptionDtos;
using JalriTia.Domain.Dtos.SupportDtos;
using JalriTia.Domain.Dtos.TermsDtos;
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Dtos.WishlistDtos;
using Microsoft.Extensions.Logging;

namespace JalriTia.Client.Services;

/// <summary>
/// Holds no per-user state: the access token arrives with each call, the act-as author id is looked
/// up per request, and the readonly fields are set once in the constructor.
/// </summary>
public class JalriTiaApiClient : IJalriTiaApiClient
{
    /// <summary>
    /// Shared transport; relative paths such as "api/Catalog/ListGenres" resolve against its
    /// BaseAddress, which GetChapterAudioStreamUrl also concatenates directly into a string.
    /// </summary>
    private readonly HttpClient _http;
    /// <summary>
    /// Receives the retry warnings, send-failure errors, non-success previews and parse failures;
    /// each message starts with the method name so entries can be grouped by call.
    /// </summary>
    private readonly ILogger<JalriTiaApiClient> _logger;
    /// <summary>
    /// Optional; when null, ApplyAuthAsync adds only the bearer header and no request carries
    /// X-Act-As-Author.
    /// </summary>
    private readonly IActAsAuthorProvider? _actAs;
    /// <summary>
    /// Upper bound on sends for one GET in SendAuthenticatedAsync; non-GET methods get one attempt
    /// whatever this says. RetryDelays must hold at least MaxSendAttempts - 1 entries, because the
    /// delay is read at index attempt - 1 on every attempt except the last.
    /// </summary>
    private const int MaxSendAttempts = 3;
    /// <summary>
    /// Used only when ReadAsync deserializes replies, so a server property "responseCode" still
    /// binds to ResponseCode; outgoing bodies are serialized by JsonContent and PostAsJsonAsync
    /// with their own defaults, not with these options.
    /// </summary>
    private readonly JsonSerializerOptions _jsonOptions = new() { PropertyNameCaseInsensitive = true };
    /// <summary>
    /// Waits between GET attempts: 300 ms after the first failure and 900 ms after the second, so a
    /// GET that fails three times spends about 1.2 seconds waiting on top of the three sends.
    /// </summary>
    private static readonly TimeSpan[] RetryDelays = { TimeSpan.FromMilliseconds(300), TimeSpan.FromMilliseconds(900) };

    /// <summary>
    /// actAs defaults to null, so the client can be built with just the HttpClient and the logger
    /// when no acting-as-author toggle exists.
    /// </summary>
    public JalriTiaApiClient(HttpClient http, ILogger<JalriTiaApiClient> logger,
        IActAsAuthorProvider? actAs = null)
    {
        _http = http;
        _logger = logger;
        _actAs = actAs;
    }

    /// <summary>
    /// Attaches the JWT plus, when the acting-as-author toggle is on, the X-Act-As-Author
    /// header so the API authorizes author-scoped admin actions against the Author's sphere.
    /// Every authenticated request goes through this.
    /// </summary>
    private async Task ApplyAuthAsync(HttpRequestMessage request, string accessToken)
    {
        // Sets the Authorization header on this message to the token as given; nothing here checks
        // expiry, and a stale token shows up later as the 401 that ReadAsync maps to code "04".
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        if (_actAs != null)
        {
            // Asked on every request rather than cached, so switching the toggle on or off takes
            // effect from the next call, including the next retry of a GET inside
            // SendAuthenticatedAsync.
            var actingAuthorId = await _actAs.GetActingAuthorIdAsync();
            // The property pattern matches only a non-null id, so a provider returning null leaves
            // the request with just the bearer header.
            if (actingAuthorId is { } id)
            {
                // Sent as the id's ToString() text; each request message is new, so Add never
                // meets an earlier copy of this header.
                request.Headers.Add("X-Act-As-Author", id.ToString());
            }
        }
    }

    /// <summary>
    /// Anonymous: posted straight through the HttpClient with no bearer, no act-as header and no
    /// retry, so a transport failure throws to the caller while any HTTP reply, a 5xx included, is
    /// mapped by ReadAsync.
    /// </summary>
    public async Task<RegisterResponseDto> RegisterAsync(RegisterViewModel input)
    {
        var http = await _http.PostAsJsonAsync("api/UserManagement/Register", input);
        return await ReadAsync<RegisterResponseDto>(http, "Registration failed");
    }

    /// <summary>
    /// Same anonymous path as RegisterAsync; a 401 reply here is still turned by ReadAsync into the
    /// session-expired code "04" with its sign-in-again message.
    /// </summary>
    public async Task<LoginResponseDto> LoginAsync(LoginViewModel input)
    {
        var http = await _http.PostAsJsonAsync("api/UserManagement/Login", input);
        return await ReadAsync<LoginResponseDto>(http, "Login failed");
    }

    /// <summary>
    /// The bearer on this request is the b2cAccessToken passed in, not a JalriTia access token, and
    /// the payload goes as a JSON body.
    /// </summary>
    public async Task<LoginResponseDto> LoginUsing3rdPartyAsync(AdB2CLoginClientPayload input, string b2cAccessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/UserManagement/LoginUsing3rdParty");
        // Set directly instead of through ApplyAuthAsync, so this request never carries
        // X-Act-As-Author even when an act-as provider is present.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", b2cAccessToken);
        request.Content = JsonContent.Create(input);
        // Sent once with no retry; the using declaration disposes the request only when the method
        // returns, which is after ReadAsync has finished with the reply.
        var http = await _http.SendAsync(request);
        return await ReadAsync<LoginResponseDto>(http, "B2C sign-in failed");
    }

    /// <summary>
    /// GET through SendAuthenticatedAsync, so transient send failures and 5xx replies are retried
    /// up to three attempts before ReadAsync sees the final reply.
    /// </summary>
    public async Task<GetChapterContentResponseDto> GetChapterContentAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            $"api/Catalog/GetChapterContent/{chapterId}", accessToken);
        return await ReadAsync<GetChapterContentResponseDto>(http, "Could not load chapter content");
    }

    /// <summary>
    /// Returns raw bytes instead of a DTO, so it skips ReadAsync: a 401 here comes back as a plain
    /// failure without IsLocked set, not as the session-expired code.
    /// </summary>
    public async Task<ComicPageResult> GetComicPageImageAsync(long chapterId, int pageIndex, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            $"api/Catalog/GetComicPageImage/{chapterId}/{pageIndex}", accessToken);

        // Anything but a 200 carries no image.
        if (http.StatusCode == HttpStatusCode.Forbidden)
            return new ComicPageResult { Success = false, IsLocked = true };

        // 403 was handled above, so any other non-success reply, 401 and a 5xx left after the
        // retries included, lands here with no bytes.
        if (!http.IsSuccessStatusCode)
            return new ComicPageResult { Success = false };

        // The whole image body is buffered into memory at once; pageIndex goes into the path
        // unchanged and this method does not check its range.
        return new ComicPageResult { Success = true, Bytes = await http.Content.ReadAsByteArrayAsync() };
    }

    /// <summary>
    /// Same three-way mapping as GetComicPageImageAsync: 403 gives a locked result, any other
    /// failure an empty result, and success the buffered bytes.
    /// </summary>
    public async Task<ChapterIllustrationImageClientResult> GetChapterIllustrationImageAsync(long illustrationId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            $"api/Catalog/GetChapterIllustrationImage/{illustrationId}", accessToken);

        // Anything but a 200 carries no image.
        if (http.StatusCode == HttpStatusCode.Forbidden)
            return new ChapterIllustrationImageClientResult { Success = false, IsLocked = true };

        if (!http.IsSuccessStatusCode)
            return new ChapterIllustrationImageClientResult { Success = false };

        return new ChapterIllustrationImageClientResult { Success = true, Bytes = await http.Content.ReadAsByteArrayAsync() };
    }

    /// <summary>
    /// Notification reads are GETs and so get the retry behaviour; the two mark-read calls below
    /// are POSTs sent once.
    /// </summary>
    public async Task<ListNotificationsResponseDto> ListNotificationsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            "api/Notifications/ListNotifications", accessToken);
        return await ReadAsync<ListNotificationsResponseDto>(http, "Could not load notifications");
    }

    /// <summary>
    /// A parameterless GET; transient failures are retried inside SendAuthenticatedAsync before the
    /// caller sees anything.
    /// </summary>
    public async Task<GetUnreadNotificationCountResponseDto> GetUnreadNotificationCountAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            "api/Notifications/GetUnreadCount", accessToken);
        return await ReadAsync<GetUnreadNotificationCountResponseDto>(http, "Could not load your unread count");
    }

    /// <summary>
    /// The id travels in a JSON body wrapped in MarkNotificationReadViewModel, not in the path.
    /// </summary>
    public async Task<MarkNotificationReadResponseDto> MarkNotificationReadAsync(long notificationId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post,
            "api/Notifications/MarkAsRead", accessToken, new MarkNotificationReadViewModel { NotificationId = notificationId });
        return await ReadAsync<MarkNotificationReadResponseDto>(http, "Could not update this notification");
    }

    /// <summary>
    /// Posts an empty view model so the request still has a JSON body, unlike the body-less POSTs
    /// elsewhere in this client.
    /// </summary>
    public async Task<MarkAllNotificationsReadResponseDto> MarkAllNotificationsReadAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post,
            "api/Notifications/MarkAllAsRead", accessToken, new MarkAllNotificationsReadViewModel());
        return await ReadAsync<MarkAllNotificationsReadResponseDto>(http, "Could not mark notifications read");
    }

    /// <summary>
    /// paragraphIndex picks the scope: null adds no query string, while any value, 0 included, is
    /// appended; chapter 42 with paragraph 3 gives "api/Comments/ListComments/42?paragraphIndex=3".
    /// </summary>
    public async Task<ListCommentsResponseDto> ListCommentsAsync(long chapterId, int? paragraphIndex, string accessToken)
    {
        var url = paragraphIndex.HasValue
            ? $"api/Comments/ListComments/{chapterId}?paragraphIndex={paragraphIndex.Value}"
            : $"api/Comments/ListComments/{chapterId}";
        var http = await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<ListCommentsResponseDto>(http, "Could not load comments");
    }

    /// <summary>
    /// POST, so SendAuthenticatedAsync makes a single attempt and a transport failure throws
    /// straight to the caller.
    /// </summary>
    public async Task<PostCommentResponseDto> PostCommentAsync(PostCommentViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Comments/PostComment", accessToken, input);
        return await ReadAsync<PostCommentResponseDto>(http, "Could not post your comment");
    }

    /// <summary>
    /// chapterId goes in the path; as a GET the call is retried on transient failure.
    /// </summary>
    public async Task<GetCommentCountsResponseDto> GetCommentCountsAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Comments/GetCommentCounts/{chapterId}", accessToken);
        return await ReadAsync<GetCommentCountsResponseDto>(http, "Could not load comment counts");
    }

    /// <summary>
    /// The review is the caller's view model, serialized as the JSON body and sent once.
    /// </summary>
    public async Task<SubmitTitleReviewResponseDto> SubmitTitleReviewAsync(SubmitTitleReviewViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/TitleReview/SubmitTitleReview", accessToken, input);
        return await ReadAsync<SubmitTitleReviewResponseDto>(http, "Could not submit your review");
    }

    /// <summary>
    /// titleId goes in the path of a GET.
    /// </summary>
    public async Task<GetMyTitleReviewResponseDto> GetMyTitleReviewAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/TitleReview/GetMyTitleReview/{titleId}", accessToken);
        return await ReadAsync<GetMyTitleReviewResponseDto>(http, "Could not load your review");
    }

    /// <summary>
    /// POST with the id in the path and no body, so no Content is attached and the call is never
    /// resent.
    /// </summary>
    public async Task<DeleteTitleReviewResponseDto> DeleteTitleReviewAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, $"api/TitleReview/DeleteTitleReview/{titleId}", accessToken);
        return await ReadAsync<DeleteTitleReviewResponseDto>(http, "Could not remove your review");
    }

    /// <summary>
    /// Works signed in or not: a null or empty token sends a plain anonymous GET with no retry, and
    /// any other token goes through SendAuthenticatedAsync with bearer, act-as header and GET
    /// retries. page and pageSize are passed through without checks.
    /// </summary>
    public async Task<ListTitleReviewsResponseDto> ListTitleReviewsAsync(long titleId, int page, int pageSize, string? accessToken = null)
    {
        var url = $"api/TitleReview/ListTitleReviews/{titleId}?page={page}&pageSize={pageSize}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<ListTitleReviewsResponseDto>(http, "Could not load reviews");
    }

    /// <summary>
    /// commentId is wrapped in ToggleCommentLikeViewModel, so the id travels in the JSON body
    /// rather than the URL.
    /// </summary>
    public async Task<ToggleCommentLikeResponseDto> ToggleCommentLikeAsync(long commentId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Comments/ToggleCommentLike", accessToken,
            new ToggleCommentLikeViewModel { CommentId = commentId });
        return await ReadAsync<ToggleCommentLikeResponseDto>(http, "Could not update your like");
    }

    /// <summary>
    /// Like the toggle above, the id is wrapped in a view model and posted once.
    /// </summary>
    public async Task<DeleteCommentResponseDto> DeleteCommentAsync(long commentId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Comments/DeleteComment", accessToken,
            new DeleteCommentViewModel { CommentId = commentId });
        return await ReadAsync<DeleteCommentResponseDto>(http, "Could not delete this comment");
    }

    // ===== Offline Access (key register, package issuance, renewal) =====

    public async Task<RegisterDevicePublicKeyResponseDto> RegisterDevicePublicKeyAsync(string publicKeyBase64, string accessToken)
    {
        // The key goes as the Base64 text the caller supplies; this method neither decodes nor
        // checks it.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/RegisterDevicePublicKey", accessToken,
            new RegisterDevicePublicKeyViewModel { PublicKeyBase64 = publicKeyBase64 });
        return await ReadAsync<RegisterDevicePublicKeyResponseDto>(http, "Could not register device key");
    }

    /// <summary>
    /// Issue and renew are body-less POSTs with the chapter id in the path, so each is sent at most
    /// once.
    /// </summary>
    public async Task<IssueOfflinePackageResponseDto> IssueOfflinePackageAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post,
            $"api/OfflinePackage/IssueOfflinePackage/{chapterId}", accessToken);
        return await ReadAsync<IssueOfflinePackageResponseDto>(http, "Could not issue offline package");
    }

    /// <summary>
    /// Renewal has the same shape as issue: chapter id in the path, no body.
    /// </summary>
    public async Task<RenewOfflinePackageResponseDto> RenewOfflinePackageAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post,
            $"api/OfflinePackage/RenewOfflinePackage/{chapterId}", accessToken);
        return await ReadAsync<RenewOfflinePackageResponseDto>(http, "Could not renew offline package");
    }

    /// <summary>
    /// The edition id goes in the path; as a GET this call is retried on transient failure.
    /// </summary>
    public async Task<GetDownloadableChaptersResponseDto> GetDownloadableChaptersAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get,
            $"api/OfflinePackage/GetDownloadableChapters/{editionId}", accessToken);
        return await ReadAsync<GetDownloadableChaptersResponseDto>(http, "Could not load downloadable chapters");
    }

    /// <summary>
    /// Coin-spending calls are POSTs, so SendAuthenticatedAsync never resends them; any retry after
    /// a transport failure is up to the caller.
    /// </summary>
    public async Task<UnlockWithCoinsResponseDto> UnlockWithCoinsAsync(UnlockWithCoinsViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/UnlockWithCoins", accessToken, input);
        return await ReadAsync<UnlockWithCoinsResponseDto>(http, "Could not unlock chapter");
    }

    /// <summary>
    /// The bulk variant posts the caller's BulkUnlockWithCoinsViewModel unchanged; its contents are
    /// not checked here.
    /// </summary>
    public async Task<BulkUnlockWithCoinsResponseDto> BulkUnlockWithCoinsAsync(BulkUnlockWithCoinsViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/BulkUnlockWithCoins", accessToken, input);
        return await ReadAsync<BulkUnlockWithCoinsResponseDto>(http, "Could not unlock chapters");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<RequestGiftOtpResponseDto> RequestGiftOtpAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/RequestGiftOtp", accessToken);
        return await ReadAsync<RequestGiftOtpResponseDto>(http, "Could not send verification code");
    }

    /// <summary>
    /// Gift send and claim each post the caller's view model once.
    /// </summary>
    public async Task<SendGiftResponseDto> SendGiftAsync(SendGiftViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/SendGift", accessToken, input);
        return await ReadAsync<SendGiftResponseDto>(http, "Could not send gift");
    }

    public async Task<ClaimGiftResponseDto> ClaimGiftAsync(ClaimGiftViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/ClaimGift", accessToken, input);
        return await ReadAsync<ClaimGiftResponseDto>(http, "Could not claim gift");
    }

    /// <summary>
    /// Anonymous GET; Uri.EscapeDataString keeps the token one path segment, so a "/" or "+" in it
    /// is sent as "%2F" or "%2B", and a null token throws ArgumentNullException before any request.
    /// </summary>
    public async Task<GetGiftInvitePreviewResponseDto> GetGiftInvitePreviewAsync(string claimToken)
    {
        var http = await _http.GetAsync("api/Ledger/GetGiftInvitePreview/" + Uri.EscapeDataString(claimToken));
        return await ReadAsync<GetGiftInvitePreviewResponseDto>(http, "Could not load gift invite");
    }

    // ===== Account & Password (anonymous) =====

    public async Task<ForgotPasswordResponseDto> ForgotPasswordAsync(ForgotPasswordViewModel input)
    {
        // Anonymous like RegisterAsync: no bearer and no retry.
        var http = await _http.PostAsJsonAsync("api/UserManagement/ForgotPassword", input);
        return await ReadAsync<ForgotPasswordResponseDto>(http, "Request failed");
    }

    public async Task<ResetPasswordResponseDto> ResetPasswordAsync(ResetPasswordViewModel input)
    {
        // Reset is posted anonymously too, with the reset input passed through as given.
        var http = await _http.PostAsJsonAsync("api/UserManagement/ResetPassword", input);
        return await ReadAsync<ResetPasswordResponseDto>(http, "Password reset failed");
    }

    /// <summary>
    /// Authenticated GET, so a 401 reply reaches the caller as code "04" with the sign-in-again
    /// message from ReadAsync.
    /// </summary>
    public async Task<GetBasicUserInfoResponseDto> GetBasicUserInfoAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/UserManagement/GetBasicUserInfo", accessToken);
        return await ReadAsync<GetBasicUserInfoResponseDto>(http, "Could not load profile");
    }

    public async Task<RefreshResponseDto> RefreshAsync(RefreshViewModel input)
    {
        // Posted without a bearer and without retry; the refresh input carries whatever the caller
        // supplies.
        var http = await _http.PostAsJsonAsync("api/UserManagement/Refresh", input);
        return await ReadAsync<RefreshResponseDto>(http, "Refresh failed");
    }

    /// <summary>
    /// Sent as GET, so SendAuthenticatedAsync may send it up to three times on transient failures
    /// or 5xx replies.
    /// </summary>
    public async Task<LogoutResponseDto> LogoutEverywhereAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/UserManagement/LogoutEverywhere", accessToken);
        return await ReadAsync<LogoutResponseDto>(http, "Could not log out of all devices");
    }

    /// <summary>
    /// Also a GET with the same retry behaviour as LogoutEverywhereAsync; a 401 maps to code "04"
    /// rather than throwing.
    /// </summary>
    public async Task<LogoutResponseDto> LogoutCurrentSessionAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/UserManagement/Logout", accessToken);
        return await ReadAsync<LogoutResponseDto>(http, "Could not log out");
    }

    /// <summary>
    /// Profile reads are parameterless GETs and so get the retry behaviour.
    /// </summary>
    public async Task<GetMyProfileResponseDto> GetMyProfileAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/UserManagement/GetMyProfile", accessToken);
        return await ReadAsync<GetMyProfileResponseDto>(http, "Could not load profile");
    }

    /// <summary>
    /// Profile update is a POST with the caller's view model, sent once.
    /// </summary>
    public async Task<UpdateProfileResponseDto> UpdateProfileAsync(UpdateProfileViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/UpdateProfile", accessToken, input);
        return await ReadAsync<UpdateProfileResponseDto>(http, "Could not update profile");
    }

    /// <summary>
    /// Body-less POST; the request carries nothing but the auth headers.
    /// </summary>
    public async Task<BecomeAuthorResponseDto> BecomeAuthorAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/BecomeAuthor", accessToken);
        return await ReadAsync<BecomeAuthorResponseDto>(http, "Could not start publishing");
    }

    // ===== Catalog (anonymous) =====

    public async Task<ListGenresResponseDto> ListGenresAsync(string? accessToken = null)
    {
        // Anonymous when no token; when signed in pass the bearer.
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync("api/Catalog/ListGenres")
            : await SendAuthenticatedAsync(HttpMethod.Get, "api/Catalog/ListGenres", accessToken);
        return await ReadAsync<ListGenresResponseDto>(http, "Could not load genres");
    }

    /// <summary>
    /// Builds the query in a fixed order, page and pageSize first and each filter only when set;
    /// page 2, size 20, genre 5 and search "war &amp; peace" give
    /// "?page=2&amp;pageSize=20&amp;genreId=5&amp;searchText=war%20%26%20peace".
    /// </summary>
    public async Task<ListTitlesResponseDto> ListTitlesAsync(int page, int pageSize, long? genreId, string? searchText = null, string? sortBy = null, long? authorUserId = null, long? publisherId = null, string? accessToken = null)
    {
        var url = $"api/Catalog/ListTitles?page={page}&pageSize={pageSize}";
        if (genreId.HasValue) url += $"&genreId={genreId.Value}";
        // Whitespace-only search text and sort keys are dropped, and free text is escaped so an
        // "&" or "=" inside it cannot start a new parameter.
        if (!string.IsNullOrWhiteSpace(searchText)) url += "&searchText=" + Uri.EscapeDataString(searchText);
        if (!string.IsNullOrWhiteSpace(sortBy)) url += "&sortBy=" + Uri.EscapeDataString(sortBy);
        // Numeric filters need no escaping; a value of 0 is still sent because only HasValue is
        // tested.
        if (authorUserId.HasValue) url += $"&authorUserId={authorUserId.Value}";
        if (publisherId.HasValue) url += $"&publisherId={publisherId.Value}";
        
        // An empty string counts as no token, so a caller holding "" gets the anonymous reply
        // rather than a 401.
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
            
        return await ReadAsync<ListTitlesResponseDto>(http, "Could not load titles");
    }

    /// <summary>
    /// The slug is escaped as one path segment, so spaces become %20 and a "/" becomes %2F instead
    /// of adding path levels.
    /// </summary>
    public async Task<GetTitleDetailsResponseDto> GetTitleDetailsAsync(string slug, string? accessToken = null)
    {
        var url = $"api/Catalog/GetTitleDetails/{Uri.EscapeDataString(slug)}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetTitleDetailsResponseDto>(http, "Could not load title");
    }

    /// <summary>
    /// The username is escaped the same way as the slug in GetTitleDetailsAsync.
    /// </summary>
    public async Task<GetAuthorProfileResponseDto> GetAuthorProfileAsync(string username, string? accessToken = null)
    {
        var url = $"api/Catalog/GetAuthorProfile/{Uri.EscapeDataString(username)}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetAuthorProfileResponseDto>(http, "Could not load author");
    }

    /// <summary>
    /// Same token switch and paging as ListTitlesAsync, with search text as the only filter.
    /// </summary>
    public async Task<ListAuthorsResponseDto> ListAuthorsAsync(int page, int pageSize, string? searchText = null, string? accessToken = null)
    {
        var url = $"api/Catalog/ListAuthors?page={page}&pageSize={pageSize}";
        // Search text is omitted when null, empty or whitespace.
        if (!string.IsNullOrWhiteSpace(searchText)) url += "&searchText=" + Uri.EscapeDataString(searchText);

        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);

        return await ReadAsync<ListAuthorsResponseDto>(http, "Could not load authors");
    }

    /// <summary>
    /// publisherId goes in the path, so no escaping is needed.
    /// </summary>
    public async Task<GetPublisherProfileResponseDto> GetPublisherProfileAsync(long publisherId, string? accessToken = null)
    {
        var url = $"api/Catalog/GetPublisherProfile/{publisherId}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetPublisherProfileResponseDto>(http, "Could not load publisher");
    }

    /// <summary>
    /// Mirrors ListAuthorsAsync for publishers.
    /// </summary>
    public async Task<ListPublishersResponseDto> ListPublishersAsync(int page, int pageSize, string? searchText = null, string? accessToken = null)
    {
        var url = $"api/Catalog/ListPublishers?page={page}&pageSize={pageSize}";
        if (!string.IsNullOrWhiteSpace(searchText)) url += "&searchText=" + Uri.EscapeDataString(searchText);

        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);

        return await ReadAsync<ListPublishersResponseDto>(http, "Could not load publishers");
    }

    /// <summary>
    /// Always goes through SendAuthenticatedAsync; there is no anonymous path for entitlements.
    /// </summary>
    public async Task<GetMyEntitlementsResponseDto> GetMyEntitlementsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Catalog/GetMyEntitlements", accessToken);
        return await ReadAsync<GetMyEntitlementsResponseDto>(http, "Could not load your library");
    }

    /// <summary>
    /// POST, so a progress update is not resent by this client after a transport failure.
    /// </summary>
    public async Task<UpdateReadingProgressResponseDto> UpdateReadingProgressAsync(UpdateReadingProgressViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Catalog/UpdateReadingProgress", accessToken, input);
        return await ReadAsync<UpdateReadingProgressResponseDto>(http, "Could not save reading progress");
    }

    /// <summary>
    /// Reading progress is read by this GET and written by the POST above.
    /// </summary>
    public async Task<GetMyReadingProgressResponseDto> GetMyReadingProgressAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Catalog/GetMyReadingProgress", accessToken);
        return await ReadAsync<GetMyReadingProgressResponseDto>(http, "Could not load reading progress");
    }

    /// <summary>
    /// metric is escaped, but windowDays and take are passed as plain integers with no range checks
    /// here.
    /// </summary>
    public async Task<GetDiscoveryTitlesResponseDto> GetDiscoveryTitlesAsync(string metric, int windowDays, int take, string? accessToken = null)
    {
        var url = $"api/Discovery/GetDiscoveryTitles?metric={Uri.EscapeDataString(metric)}&windowDays={windowDays}&take={take}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetDiscoveryTitlesResponseDto>(http, "Could not load discovery titles");
    }

    /// <summary>
    /// Same query shape as GetDiscoveryTitlesAsync.
    /// </summary>
    public async Task<GetDiscoveryAuthorsResponseDto> GetDiscoveryAuthorsAsync(string metric, int windowDays, int take, string? accessToken = null)
    {
        var url = $"api/Discovery/GetDiscoveryAuthors?metric={Uri.EscapeDataString(metric)}&windowDays={windowDays}&take={take}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetDiscoveryAuthorsResponseDto>(http, "Could not load discovery authors");
    }

    /// <summary>
    /// Only take is sent; a null or empty token goes anonymous.
    /// </summary>
    public async Task<GetGrowingGenresResponseDto> GetGrowingGenresAsync(int take, string? accessToken = null)
    {
        var url = $"api/Discovery/GetGrowingGenres?take={take}";
        var http = string.IsNullOrEmpty(accessToken)
            ? await _http.GetAsync(url)
            : await SendAuthenticatedAsync(HttpMethod.Get, url, accessToken);
        return await ReadAsync<GetGrowingGenresResponseDto>(http, "Could not load growing genres");
    }

    /// <summary>
    /// Sent once as a POST; any exception during the send is logged by SendAuthenticatedAsync and
    /// rethrown.
    /// </summary>
    public async Task<ReportSecurityIncidentResponseDto> ReportSecurityIncidentAsync(ReportSecurityIncidentViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/SecurityIncident/ReportSecurityIncident", accessToken, input);
        return await ReadAsync<ReportSecurityIncidentResponseDto>(http, "Could not report security incident");
    }

    // ===== Reader wallet =====

    public async Task<GetMyBalanceResponseDto> GetMyBalanceAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Ledger/GetMyBalance", accessToken);
        return await ReadAsync<GetMyBalanceResponseDto>(http, "Could not load balance");
    }

    /// <summary>
    /// Paging values go straight into the query string, so page 1 with pageSize 50 becomes
    /// "?page=1&amp;pageSize=50".
    /// </summary>
    public async Task<ListMyTransactionsResponseDto> ListMyTransactionsAsync(int page, int pageSize, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Ledger/ListMyTransactions?page={page}&pageSize={pageSize}", accessToken);
        return await ReadAsync<ListMyTransactionsResponseDto>(http, "Could not load transaction history");
    }

    /// <summary>
    /// Purchase starts are POSTs and so are sent once each.
    /// </summary>
    public async Task<InitiateCoinPurchaseResponseDto> InitiateCoinPurchaseAsync(InitiateCoinPurchaseViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/InitiateCoinPurchase", accessToken, input);
        return await ReadAsync<InitiateCoinPurchaseResponseDto>(http, "Could not start coin purchase");
    }

    /// <summary>
    /// Store verification posts the caller's view model once.
    /// </summary>
    public async Task<VerifyStoreCoinPurchaseResponseDto> VerifyStoreCoinPurchaseAsync(VerifyStoreCoinPurchaseViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/VerifyStoreCoinPurchase", accessToken, input);
        return await ReadAsync<VerifyStoreCoinPurchaseResponseDto>(http, "Could not verify coin purchase");
    }

    /// <summary>
    /// Book and subscription purchase starts follow the coin purchase pattern: POST with the
    /// caller's view model.
    /// </summary>
    public async Task<InitiateBookPurchaseResponseDto> InitiateBookPurchaseAsync(InitiateBookPurchaseViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/InitiateBookPurchase", accessToken, input);
        return await ReadAsync<InitiateBookPurchaseResponseDto>(http, "Could not start book purchase");
    }

    public async Task<InitiateReaderSubscriptionResponseDto> InitiateReaderSubscriptionAsync(InitiateReaderSubscriptionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/InitiateReaderSubscription", accessToken, input);
        return await ReadAsync<InitiateReaderSubscriptionResponseDto>(http, "Could not start subscription purchase");
    }

    /// <summary>
    /// Subscription status is a parameterless GET.
    /// </summary>
    public async Task<GetMySubscriptionStatusResponseDto> GetMySubscriptionStatusAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Subscriptions/GetMyStatus", accessToken);
        return await ReadAsync<GetMySubscriptionStatusResponseDto>(http, "Could not load subscription status");
    }

    /// <summary>
    /// Coin-paid subscription purchase is a POST, never resent here.
    /// </summary>
    public async Task<PurchaseCoinSubscriptionResponseDto> PurchaseCoinSubscriptionAsync(PurchaseCoinSubscriptionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Subscriptions/PurchaseCoinSubscription", accessToken, input);
        return await ReadAsync<PurchaseCoinSubscriptionResponseDto>(http, "Could not purchase subscription with coins");
    }

    public async Task<VerifyStorePurchaseResponseDto> VerifyStorePurchaseAsync(VerifyStorePurchaseViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Subscriptions/VerifyStorePurchase", accessToken, input);
        return await ReadAsync<VerifyStorePurchaseResponseDto>(http, "Could not verify store purchase");
    }

    /// <summary>
    /// GET, so the ticket request may be sent again on transient failure before the response is
    /// read.
    /// </summary>
    public async Task<GetMicrosoftServiceTicketResponseDto> GetMicrosoftServiceTicketAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Subscriptions/GetMicrosoftServiceTicket", accessToken);
        return await ReadAsync<GetMicrosoftServiceTicketResponseDto>(http, "Could not obtain a Microsoft Store service ticket");
    }

    /// <summary>
    /// Pricing reads are parameterless GETs but still go through SendAuthenticatedAsync with the
    /// caller's token.
    /// </summary>
    public async Task<GetReaderSubscriptionPricingResponseDto> GetReaderSubscriptionPricingAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Subscriptions/GetReaderPricing", accessToken);
        return await ReadAsync<GetReaderSubscriptionPricingResponseDto>(http, "Could not load subscription pricing");
    }

    public async Task<GetAiSubscriptionPricingResponseDto> GetAiSubscriptionPricingAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Subscriptions/GetAiPricing", accessToken);
        return await ReadAsync<GetAiSubscriptionPricingResponseDto>(http, "Could not load AI subscription pricing");
    }

    /// <summary>
    /// businessType and businessId are placed into the query string as the caller gives them.
    /// </summary>
    public async Task<GetBusinessSubscriptionStatusResponseDto> GetBusinessSubscriptionStatusAsync(string businessType, long businessId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Subscriptions/GetBusinessStatus?businessType={businessType}&businessId={businessId}", accessToken);
        return await ReadAsync<GetBusinessSubscriptionStatusResponseDto>(http, "Could not load business subscription status");
    }

    public async Task<SetTitleSponsoredResponseDto> SetTitleSponsoredAsync(SetTitleSponsoredViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/CreatorSubscription/SetTitleSponsored", accessToken, input);
        return await ReadAsync<SetTitleSponsoredResponseDto>(http, "Could not update sponsorship");
    }

    /// <summary>
    /// Takes a ChapterByIdViewModel from the caller and sends it directly as the JSON body.
    /// </summary>
    public async Task<RequestDeepScanResponseDto> RequestDeepScanAsync(ChapterByIdViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/CreatorSubscription/RequestDeepScan", accessToken, input);
        return await ReadAsync<RequestDeepScanResponseDto>(http, "Could not run deep scan");
    }

    /// <summary>
    /// chapterId goes in the path of a GET.
    /// </summary>
    public async Task<ListDeepScanHistoryResponseDto> ListDeepScanHistoryAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/CreatorSubscription/ListDeepScanHistory/{chapterId}", accessToken);
        return await ReadAsync<ListDeepScanHistoryResponseDto>(http, "Could not load deep scan history");
    }

    /// <summary>
    /// Each analytics call is a GET keyed by one id in the path.
    /// </summary>
    public async Task<GetPublisherAnalyticsResponseDto> GetPublisherAnalyticsAsync(long publisherId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/BusinessAnalytics/GetPublisherAnalytics/{publisherId}", accessToken);
        return await ReadAsync<GetPublisherAnalyticsResponseDto>(http, "Could not load publisher analytics");
    }

    public async Task<GetPressAnalyticsResponseDto> GetPressAnalyticsAsync(long pressId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/BusinessAnalytics/GetPressAnalytics/{pressId}", accessToken);
        return await ReadAsync<GetPressAnalyticsResponseDto>(http, "Could not load press analytics");
    }

    public async Task<GetTransportAnalyticsResponseDto> GetTransportAnalyticsAsync(long transporterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/BusinessAnalytics/GetTransportAnalytics/{transporterId}", accessToken);
        return await ReadAsync<GetTransportAnalyticsResponseDto>(http, "Could not load transport analytics");
    }

    /// <summary>
    /// Checkout is a POST with the caller's view model, sent once.
    /// </summary>
    public async Task<InitiateCartCheckoutResponseDto> InitiateCartCheckoutAsync(InitiateCartCheckoutViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/InitiateCartCheckout", accessToken, input);
        return await ReadAsync<InitiateCartCheckoutResponseDto>(http, "Could not start cart checkout");
    }

    /// <summary>
    /// txRef is escaped into the query string; as a GET it is retried on transient failures, unlike
    /// the checkout POST above.
    /// </summary>
    public async Task<GetPaymentStatusResponseDto> GetPaymentStatusAsync(string txRef, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Payments/GetPaymentStatus?txRef={Uri.EscapeDataString(txRef)}", accessToken);
        return await ReadAsync<GetPaymentStatusResponseDto>(http, "Could not check payment status");
    }

    /// <summary>
    /// Cart edits are POSTs with the caller's view model as body; the cart read below is a GET.
    /// </summary>
    public async Task<AddToCartResponseDto> AddToCartAsync(AddToCartViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Cart/AddItem", accessToken, input);
        return await ReadAsync<AddToCartResponseDto>(http, "Could not add to cart");
    }

    public async Task<RemoveFromCartResponseDto> RemoveFromCartAsync(RemoveFromCartViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Cart/RemoveItem", accessToken, input);
        return await ReadAsync<RemoveFromCartResponseDto>(http, "Could not remove from cart");
    }

    /// <summary>
    /// Cart read is a parameterless GET.
    /// </summary>
    public async Task<GetMyCartResponseDto> GetMyCartAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Cart/GetMyCart", accessToken);
        return await ReadAsync<GetMyCartResponseDto>(http, "Could not load cart");
    }

    /// <summary>
    /// Wishlist calls mirror the cart calls: POST to add or remove, GET to read.
    /// </summary>
    public async Task<AddToWishlistResponseDto> AddToWishlistAsync(AddToWishlistViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Wishlist/AddItem", accessToken, input);
        return await ReadAsync<AddToWishlistResponseDto>(http, "Could not add to wishlist");
    }

    public async Task<RemoveFromWishlistResponseDto> RemoveFromWishlistAsync(RemoveFromWishlistViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Wishlist/RemoveItem", accessToken, input);
        return await ReadAsync<RemoveFromWishlistResponseDto>(http, "Could not remove from wishlist");
    }

    public async Task<GetMyWishlistResponseDto> GetMyWishlistAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Wishlist/GetMyWishlist", accessToken);
        return await ReadAsync<GetMyWishlistResponseDto>(http, "Could not load wishlist");
    }

    /// <summary>
    /// Orders read is a parameterless GET.
    /// </summary>
    public async Task<GetMyOrdersResponseDto> GetMyOrdersAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Orders/GetMyOrders", accessToken);
        return await ReadAsync<GetMyOrdersResponseDto>(http, "Could not load orders");
    }

    /// <summary>
    /// orderId goes in the path.
    /// </summary>
    public async Task<GetMyAddressDisclosuresResponseDto> GetMyAddressDisclosuresAsync(long orderId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Orders/GetMyAddressDisclosures/{orderId}", accessToken);
        return await ReadAsync<GetMyAddressDisclosuresResponseDto>(http, "Could not load address disclosures");
    }

    /// <summary>
    /// Posts the caller's review view model once.
    /// </summary>
    public async Task<SubmitReviewResponseDto> SubmitReviewAsync(SubmitReviewViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Reviews/SubmitReview", accessToken, input);
        return await ReadAsync<SubmitReviewResponseDto>(http, "Could not submit review");
    }

    // ===== Content Locks =====

    public async Task<SetContentLockResponseDto> SetContentLockAsync(SetContentLockViewModel input, string accessToken)
    {
        // Lock set, remove and verify are all POSTs, so even verification is sent only once and
        // never retried.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentLock/SetContentLock", accessToken, input);
        return await ReadAsync<SetContentLockResponseDto>(http, "Could not save lock");
    }

    public async Task<RemoveContentLockResponseDto> RemoveContentLockAsync(RemoveContentLockViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentLock/RemoveContentLock", accessToken, input);
        return await ReadAsync<RemoveContentLockResponseDto>(http, "Could not remove lock");
    }

    public async Task<VerifyContentLockResponseDto> VerifyContentLockAsync(VerifyContentLockViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentLock/VerifyContentLock", accessToken, input);
        return await ReadAsync<VerifyContentLockResponseDto>(http, "Could not verify lock");
    }

    /// <summary>
    /// Lists the caller's locks with a parameterless GET.
    /// </summary>
    public async Task<GetMyContentLocksResponseDto> GetMyContentLocksAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentLock/GetMyContentLocks", accessToken);
        return await ReadAsync<GetMyContentLocksResponseDto>(http, "Could not load locks");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<StartKycVerificationResponseDto> StartKycVerificationAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Kyc/StartVerification", accessToken);
        return await ReadAsync<StartKycVerificationResponseDto>(http, "Could not start age verification");
    }

    /// <summary>
    /// Confirmation posts the caller's view model once.
    /// </summary>
    public async Task<ConfirmKycVerificationResponseDto> ConfirmKycVerificationAsync(ConfirmKycVerificationViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Kyc/ConfirmVerification", accessToken, input);
        return await ReadAsync<ConfirmKycVerificationResponseDto>(http, "Could not confirm age verification");
    }

    /// <summary>
    /// Lists the caller's titles; the token is the only input.
    /// </summary>
    public async Task<GetMyTitlesResponseDto> GetMyTitlesAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentAuthoring/GetMyTitles", accessToken);
        return await ReadAsync<GetMyTitlesResponseDto>(http, "Could not load your titles");
    }

    /// <summary>
    /// Author-side title detail is addressed by numeric id, unlike the catalog's slug-based
    /// GetTitleDetailsAsync.
    /// </summary>
    public async Task<GetTitleDetailForAuthorResponseDto> GetTitleDetailForAuthorAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/ContentAuthoring/GetTitleDetail/{titleId}", accessToken);
        return await ReadAsync<GetTitleDetailForAuthorResponseDto>(http, "Could not load title");
    }

    /// <summary>
    /// Earnings read is a GET with no parameters.
    /// </summary>
    public async Task<GetMyEarningsResponseDto> GetMyEarningsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Earnings/GetMyEarnings", accessToken);
        return await ReadAsync<GetMyEarningsResponseDto>(http, "Could not load earnings");
    }

    /// <summary>
    /// Platform-wide summaries are GETs with no parameters.
    /// </summary>
    public async Task<GetPlatformFinancialSummaryResponseDto> GetPlatformFinancialSummaryAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Earnings/GetPlatformFinancialSummary", accessToken);
        return await ReadAsync<GetPlatformFinancialSummaryResponseDto>(http, "Could not load financial summary");
    }

    public async Task<GetPlatformLedgerSummaryResponseDto> GetPlatformLedgerSummaryAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Ledger/GetPlatformLedgerSummary", accessToken);
        return await ReadAsync<GetPlatformLedgerSummaryResponseDto>(http, "Could not load platform ledger summary");
    }

    /// <summary>
    /// Payout destination and withdrawal are POSTs sent once; ReadAsync reports a 5xx as code "01"
    /// with the fallback message unless the body parses into the DTO.
    /// </summary>
    public async Task<SetPlatformPayoutDestinationResponseDto> SetPlatformPayoutDestinationAsync(SetPlatformPayoutDestinationViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/SetPlatformPayoutDestination", accessToken, input);
        return await ReadAsync<SetPlatformPayoutDestinationResponseDto>(http, "Could not save platform payout destination");
    }

    /// <summary>
    /// Withdrawal posts AdminWithdrawFromPlatformViewModel once; a transport failure throws without
    /// a retry.
    /// </summary>
    public async Task<AdminWithdrawFromPlatformResponseDto> AdminWithdrawFromPlatformAsync(AdminWithdrawFromPlatformViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/AdminWithdrawFromPlatform", accessToken, input);
        return await ReadAsync<AdminWithdrawFromPlatformResponseDto>(http, "Could not withdraw from platform ledger");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<RequestSetPayoutDestinationOtpResponseDto> RequestSetPayoutDestinationOtpAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/RequestSetPayoutDestinationOtp", accessToken);
        return await ReadAsync<RequestSetPayoutDestinationOtpResponseDto>(http, "Could not send verification code");
    }

    /// <summary>
    /// Posts SetPayoutDestinationViewModel once.
    /// </summary>
    public async Task<SetPayoutDestinationResponseDto> SetPayoutDestinationAsync(SetPayoutDestinationViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/SetPayoutDestination", accessToken, input);
        return await ReadAsync<SetPayoutDestinationResponseDto>(http, "Could not save payout destination");
    }

    /// <summary>
    /// Payout request posts the caller's view model once.
    /// </summary>
    public async Task<RequestPayoutResponseDto> RequestPayoutAsync(RequestPayoutViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/RequestPayout", accessToken, input);
        return await ReadAsync<RequestPayoutResponseDto>(http, "Could not request payout");
    }

    /// <summary>
    /// recipientType and recipientId go into the query string as given.
    /// </summary>
    public async Task<GetMyPayoutHistoryResponseDto> GetMyPayoutHistoryAsync(string recipientType, long recipientId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Payouts/GetMyPayoutHistory?recipientType={recipientType}&recipientId={recipientId}", accessToken);
        return await ReadAsync<GetMyPayoutHistoryResponseDto>(http, "Could not load payout history");
    }

    /// <summary>
    /// The trusted contact is set by this POST and read by the GET below.
    /// </summary>
    public async Task<SetAuthorTrustedContactResponseDto> SetAuthorTrustedContactAsync(SetAuthorTrustedContactViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/SetAuthorTrustedContact", accessToken, input);
        return await ReadAsync<SetAuthorTrustedContactResponseDto>(http, "Could not save trusted contact");
    }

    public async Task<GetAuthorTrustedContactResponseDto> GetAuthorTrustedContactAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Payouts/GetAuthorTrustedContact", accessToken);
        return await ReadAsync<GetAuthorTrustedContactResponseDto>(http, "Could not load trusted contact");
    }

    /// <summary>
    /// Reuses RequestPayoutViewModel as the body but targets the AdminTrigger route.
    /// </summary>
    public async Task<AdminTriggerPayoutResponseDto> AdminTriggerPayoutAsync(RequestPayoutViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/AdminTrigger", accessToken, input);
        return await ReadAsync<AdminTriggerPayoutResponseDto>(http, "Could not process payout");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<RunEligibleAutoPayoutsResponseDto> RunEligibleAutoPayoutsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payouts/RunEligibleAutoPayouts", accessToken);
        return await ReadAsync<RunEligibleAutoPayoutsResponseDto>(http, "Could not run auto-payout sweep");
    }

    /// <summary>
    /// Admin variant of GetMyPayoutHistoryAsync, with the same query shape on the
    /// AdminGetPayoutHistory route.
    /// </summary>
    public async Task<AdminGetPayoutHistoryResponseDto> AdminGetPayoutHistoryAsync(string recipientType, long recipientId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Payouts/AdminGetPayoutHistory?recipientType={recipientType}&recipientId={recipientId}", accessToken);
        return await ReadAsync<AdminGetPayoutHistoryResponseDto>(http, "Could not load payout history");
    }

    /// <summary>
    /// Credential issue posts the caller's view model once.
    /// </summary>
    public async Task<IssuePartnerCredentialResponseDto> IssuePartnerCredentialAsync(IssuePartnerCredentialViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PartnerCredentials/IssueCredential", accessToken, input);
        return await ReadAsync<IssuePartnerCredentialResponseDto>(http, "Could not issue partner credential");
    }

    /// <summary>
    /// partnerType and partnerId are placed in the query string as given.
    /// </summary>
    public async Task<GetMyPartnerCredentialsResponseDto> GetMyPartnerCredentialsAsync(string partnerType, long partnerId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PartnerCredentials/GetMyCredentials?partnerType={partnerType}&partnerId={partnerId}", accessToken);
        return await ReadAsync<GetMyPartnerCredentialsResponseDto>(http, "Could not load partner credentials");
    }

    /// <summary>
    /// Revoke and rotate post the same RevokePartnerCredentialViewModel, once each.
    /// </summary>
    public async Task<RevokePartnerCredentialResponseDto> RevokePartnerCredentialAsync(RevokePartnerCredentialViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PartnerCredentials/RevokeCredential", accessToken, input);
        return await ReadAsync<RevokePartnerCredentialResponseDto>(http, "Could not revoke partner credential");
    }

    /// <summary>
    /// Takes the same view model as revocation; only the route differs.
    /// </summary>
    public async Task<RotatePartnerCredentialResponseDto> RotatePartnerCredentialAsync(RevokePartnerCredentialViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PartnerCredentials/RotateCredential", accessToken, input);
        return await ReadAsync<RotatePartnerCredentialResponseDto>(http, "Could not rotate partner credential");
    }

    /// <summary>
    /// Webhook registration posts the caller's view model once.
    /// </summary>
    public async Task<RegisterPartnerWebhookResponseDto> RegisterPartnerWebhookAsync(RegisterPartnerWebhookViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PartnerCredentials/RegisterWebhook", accessToken, input);
        return await ReadAsync<RegisterPartnerWebhookResponseDto>(http, "Could not register partner webhook");
    }

    public async Task<GetMyPartnerWebhooksResponseDto> GetMyPartnerWebhooksAsync(string partnerType, long partnerId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PartnerCredentials/GetMyWebhooks?partnerType={partnerType}&partnerId={partnerId}", accessToken);
        return await ReadAsync<GetMyPartnerWebhooksResponseDto>(http, "Could not load partner webhooks");
    }

    /// <summary>
    /// Removal posts RemovePartnerWebhookViewModel once.
    /// </summary>
    public async Task<RemovePartnerWebhookResponseDto> RemovePartnerWebhookAsync(RemovePartnerWebhookViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PartnerCredentials/RemoveWebhook", accessToken, input);
        return await ReadAsync<RemovePartnerWebhookResponseDto>(http, "Could not remove partner webhook");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<GetAllPayoutsResponseDto> GetAllPayoutsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Payouts/GetAllPayouts", accessToken);
        return await ReadAsync<GetAllPayoutsResponseDto>(http, "Could not load payouts");
    }

    public async Task<GetMyAuthorProfileResponseDto> GetMyAuthorProfileAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentAuthoring/GetMyAuthorProfile", accessToken);
        return await ReadAsync<GetMyAuthorProfileResponseDto>(http, "Could not load author settings");
    }

    /// <summary>
    /// Auto-publish setting posts the caller's view model once.
    /// </summary>
    public async Task<SetAutoPublishResponseDto> SetAutoPublishAsync(SetAutoPublishViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/SetAutoPublish", accessToken, input);
        return await ReadAsync<SetAutoPublishResponseDto>(http, "Could not update author settings");
    }

    /// <summary>
    /// Builds a multipart form instead of JSON and sends it directly through the HttpClient, so,
    /// unlike SendAuthenticatedAsync, there is no retry and no send-failure logging.
    /// </summary>
    public async Task<CreateSupportTicketResponseDto> CreateSupportTicketAsync(
        string subject, string body, List<(byte[] Bytes, string FileName, string MimeType)> attachments, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/Support/CreateTicket");
        // Auth is applied here by hand because this request bypasses SendAuthenticatedAsync; it
        // must finish before SendAsync so the headers go out.
        await ApplyAuthAsync(request, accessToken);

        // Subject and body go as text parts named "subject" and "body"; the using declaration
        // disposes the form, and with it the attachment parts, only when the method returns after
        // ReadAsync.
        using var content = new MultipartFormDataContent
        {
            { new StringContent(subject), "subject" },
            { new StringContent(body), "body" }
        };
        // Every attachment is added under the same field name "files", so the server receives one
        // repeated field; an empty list sends just the two text parts, and a null list throws
        // before sending.
        foreach (var (bytes, fileName, mimeType) in attachments)
            content.Add(CreateFileContent(bytes, mimeType), "files", fileName);

        request.Content = content;
        var http = await _http.SendAsync(request);
        return await ReadAsync<CreateSupportTicketResponseDto>(http, "Could not create support ticket");
    }

    /// <summary>
    /// Ticket lists are parameterless GETs; the caller's own tickets and all tickets use separate
    /// routes.
    /// </summary>
    public async Task<GetMySupportTicketsResponseDto> GetMySupportTicketsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Support/GetMyTickets", accessToken);
        return await ReadAsync<GetMySupportTicketsResponseDto>(http, "Could not load support tickets");
    }

    public async Task<GetAllSupportTicketsResponseDto> GetAllSupportTicketsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Support/GetAllTickets", accessToken);
        return await ReadAsync<GetAllSupportTicketsResponseDto>(http, "Could not load support tickets");
    }

    /// <summary>
    /// Status update posts the caller's view model once.
    /// </summary>
    public async Task<UpdateSupportTicketStatusResponseDto> UpdateSupportTicketStatusAsync(UpdateSupportTicketStatusViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Support/UpdateTicketStatus", accessToken, input);
        return await ReadAsync<UpdateSupportTicketStatusResponseDto>(http, "Could not update ticket status");
    }

    /// <summary>
    /// Title create and update post the caller's view model and are not resent by this client.
    /// </summary>
    public async Task<CreateTitleResponseDto> CreateTitleAsync(CreateTitleViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/CreateTitle", accessToken, input);
        return await ReadAsync<CreateTitleResponseDto>(http, "Could not create title");
    }

    public async Task<UpdateTitleResponseDto> UpdateTitleAsync(UpdateTitleViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/UpdateTitle", accessToken, input);
        return await ReadAsync<UpdateTitleResponseDto>(http, "Could not update title");
    }

    /// <summary>
    /// Builds one file part; a null, empty or whitespace MIME type leaves the part without a
    /// Content-Type header, and a malformed one makes MediaTypeHeaderValue.Parse throw
    /// FormatException before anything is sent.
    /// </summary>
    private static ByteArrayContent CreateFileContent(byte[] bytes, string mimeType)
    {
        var content = new ByteArrayContent(bytes);
        if (!string.IsNullOrWhiteSpace(mimeType))
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(mimeType);
        return content;
    }

    /// <summary>
    /// Single-part form with the image under field "file" and the caller's file name, sent once
    /// with no retry.
    /// </summary>
    public async Task<UploadAvatarResponseDto> UploadAvatarAsync(byte[] imageBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/UserManagement/UploadAvatar");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { CreateFileContent(imageBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadAvatarResponseDto>(http, "Could not upload avatar");
    }

    /// <summary>
    /// The title id travels as a text part alongside the file rather than in the URL.
    /// </summary>
    public async Task<UploadTitleCoverResponseDto> UploadTitleCoverAsync(long titleId, byte[] imageBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadTitleCover");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(titleId.ToString()), "titleId" },
            { CreateFileContent(imageBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadTitleCoverResponseDto>(http, "Could not upload cover image");
    }

    /// <summary>
    /// Same two-part shape as the title cover, keyed by edition id.
    /// </summary>
    public async Task<UploadEditionCoverResponseDto> UploadEditionCoverAsync(long editionId, byte[] imageBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadEditionCover");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(editionId.ToString()), "editionId" },
            { CreateFileContent(imageBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadEditionCoverResponseDto>(http, "Could not upload edition cover image");
    }

    /// <summary>
    /// Audio uses the same file-part helper; the whole byte array is held in memory and sent as one
    /// part.
    /// </summary>
    public async Task<UploadChapterAudioResponseDto> UploadChapterAudioAsync(long chapterId, byte[] audioBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadChapterAudio");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(chapterId.ToString()), "chapterId" },
            { CreateFileContent(audioBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadChapterAudioResponseDto>(http, "Could not upload audio");
    }

    /// <summary>
    /// Three parts: chapterId, pageIndex and the image file.
    /// </summary>
    public async Task<UploadComicPageResponseDto> UploadComicPageAsync(long chapterId, int pageIndex, byte[] imageBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadComicPage");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(chapterId.ToString()), "chapterId" },
            { new StringContent(pageIndex.ToString()), "pageIndex" },
            { CreateFileContent(imageBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadComicPageResponseDto>(http, "Could not upload page");
    }

    /// <summary>
    /// orderIndex goes as its own text part next to the chapter id and the image.
    /// </summary>
    public async Task<UploadChapterIllustrationResponseDto> UploadChapterIllustrationAsync(long chapterId, int orderIndex, byte[] imageBytes, string fileName, string mimeType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadChapterIllustration");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(chapterId.ToString()), "chapterId" },
            { new StringContent(orderIndex.ToString()), "orderIndex" },
            { CreateFileContent(imageBytes, mimeType), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadChapterIllustrationResponseDto>(http, "Could not upload illustration");
    }

    /// <summary>
    /// Unlike the upload, deletion is JSON and goes through SendAuthenticatedAsync, with the id
    /// wrapped in DeleteChapterIllustrationViewModel.
    /// </summary>
    public async Task<DeleteChapterIllustrationResponseDto> DeleteChapterIllustrationAsync(long illustrationId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/DeleteChapterIllustration", accessToken,
            new DeleteChapterIllustrationViewModel { IllustrationId = illustrationId });
        return await ReadAsync<DeleteChapterIllustrationResponseDto>(http, "Could not delete illustration");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<GetMyPriceCeilingStatusResponseDto> GetMyPriceCeilingStatusAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentAuthoring/GetMyPriceCeilingStatus", accessToken);
        return await ReadAsync<GetMyPriceCeilingStatusResponseDto>(http, "Could not load price ceiling status");
    }

    /// <summary>
    /// Claimable titles list is a parameterless GET.
    /// </summary>
    public async Task<ListClaimableTitlesResponseDto> ListClaimableTitlesAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentAuthoring/ListClaimableTitles", accessToken);
        return await ReadAsync<ListClaimableTitlesResponseDto>(http, "Could not load claimable titles");
    }

    /// <summary>
    /// Wraps the id in TitleByIdViewModel for the JSON body.
    /// </summary>
    public async Task<RequestTitleClaimResponseDto> RequestTitleClaimAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/RequestTitleClaim", accessToken,
            new TitleByIdViewModel { TitleId = titleId });
        return await ReadAsync<RequestTitleClaimResponseDto>(http, "Could not submit claim request");
    }

    /// <summary>
    /// POST with the chapter id in ChapterByIdViewModel; generation requests are never resent by
    /// this client.
    /// </summary>
    public async Task<GenerateReferencePopupsResponseDto> GenerateReferencePopupsAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/GenerateReferencePopups", accessToken,
            new ChapterByIdViewModel { ChapterId = chapterId });
        return await ReadAsync<GenerateReferencePopupsResponseDto>(http, "Could not generate reference popups");
    }

    /// <summary>
    /// chapterId is a query parameter here.
    /// </summary>
    public async Task<ListReferencePopupsResponseDto> ListReferencePopupsAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AiTools/ListReferencePopups?chapterId={chapterId}", accessToken);
        return await ReadAsync<ListReferencePopupsResponseDto>(http, "Could not load reference popups");
    }

    /// <summary>
    /// Note create, update and delete are each POSTs with their own view model.
    /// </summary>
    public async Task<CreateAuthorNoteResponseDto> CreateAuthorNoteAsync(CreateAuthorNoteViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/CreateAuthorNote", accessToken, input);
        return await ReadAsync<CreateAuthorNoteResponseDto>(http, "Could not create note");
    }

    public async Task<UpdateAuthorNoteResponseDto> UpdateAuthorNoteAsync(UpdateAuthorNoteViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/UpdateAuthorNote", accessToken, input);
        return await ReadAsync<UpdateAuthorNoteResponseDto>(http, "Could not update note");
    }

    public async Task<DeleteAuthorNoteResponseDto> DeleteAuthorNoteAsync(DeleteAuthorNoteViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/DeleteAuthorNote", accessToken, input);
        return await ReadAsync<DeleteAuthorNoteResponseDto>(http, "Could not delete note");
    }

    /// <summary>
    /// Reader-side popups come from the Catalog route with the chapter id in the path, while
    /// ListReferencePopupsAsync uses the AiTools route with a query parameter.
    /// </summary>
    public async Task<GetChapterReferencePopupsResponseDto> GetChapterReferencePopupsAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Catalog/GetChapterReferencePopups/{chapterId}", accessToken);
        return await ReadAsync<GetChapterReferencePopupsResponseDto>(http, "Could not load reference popups");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<ListMyStandaloneEditionsResponseDto> ListMyStandaloneEditionsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentAuthoring/ListMyStandaloneEditions", accessToken);
        return await ReadAsync<ListMyStandaloneEditionsResponseDto>(http, "Could not load your standalone editions");
    }

    /// <summary>
    /// editionId goes in the path of a GET.
    /// </summary>
    public async Task<GetBookSetMembersResponseDto> GetBookSetMembersAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/ContentAuthoring/GetBookSetMembers/{editionId}", accessToken);
        return await ReadAsync<GetBookSetMembersResponseDto>(http, "Could not load bundle members");
    }

    /// <summary>
    /// Forwards SetBookSetMembersViewModel as the JSON body.
    /// </summary>
    public async Task<SetBookSetMembersResponseDto> SetBookSetMembersAsync(SetBookSetMembersViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/SetBookSetMembers", accessToken, input);
        return await ReadAsync<SetBookSetMembersResponseDto>(http, "Could not save bundle members");
    }

    /// <summary>
    /// Builds an absolute URL and makes no request; the token is escaped into the access_token
    /// query parameter, and no act-as header can go with a bare URL.
    /// </summary>
    public string GetChapterAudioStreamUrl(long chapterId, string accessToken)
    {
        // Plain concatenation, so BaseAddress must end in "/"; without it, the last segment of the
        // base runs straight into "api". A null BaseAddress leaves the result starting at "api/",
        // a relative URL.
        return $"{_http.BaseAddress}api/Catalog/GetChapterAudio/{chapterId}?access_token={Uri.EscapeDataString(accessToken)}";
    }

    /// <summary>
    /// Publish state changes are POSTs sent once.
    /// </summary>
    public async Task<PublishTitleResponseDto> PublishTitleAsync(PublishTitleViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/PublishTitle", accessToken, input);
        return await ReadAsync<PublishTitleResponseDto>(http, "Could not change publish state");
    }

    /// <summary>
    /// Custom genre is set by a POST with the caller's view model.
    /// </summary>
    public async Task<SetTitleCustomGenreResponseDto> SetTitleCustomGenreAsync(SetTitleCustomGenreViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/SetTitleCustomGenre", accessToken, input);
        return await ReadAsync<SetTitleCustomGenreResponseDto>(http, "Could not set custom genre");
    }

    /// <summary>
    /// Edition create and update post the caller's view model once.
    /// </summary>
    public async Task<CreateEditionResponseDto> CreateEditionAsync(CreateEditionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/CreateEdition", accessToken, input);
        return await ReadAsync<CreateEditionResponseDto>(http, "Could not create edition");
    }

    public async Task<UpdateEditionResponseDto> UpdateEditionAsync(UpdateEditionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/UpdateEdition", accessToken, input);
        return await ReadAsync<UpdateEditionResponseDto>(http, "Could not update edition");
    }

    /// <summary>
    /// Publish and hide state changes are POSTs, sent once.
    /// </summary>
    public async Task<PublishEditionResponseDto> PublishEditionAsync(PublishEditionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/PublishEdition", accessToken, input);
        return await ReadAsync<PublishEditionResponseDto>(http, "Could not change publish state");
    }

    public async Task<SetEditionHiddenResponseDto> SetEditionHiddenAsync(SetEditionHiddenViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/SetEditionHidden", accessToken, input);
        return await ReadAsync<SetEditionHiddenResponseDto>(http, "Could not change hidden state");
    }

    /// <summary>
    /// Unlike its neighbours, this wrapper times and logs the call around the same
    /// SendAuthenticatedAsync and ReadAsync steps, recording ids, title, size and status but never
    /// the chapter text.
    /// </summary>
    public async Task<CreateChapterResponseDto> CreateChapterAsync(CreateChapterViewModel input, string accessToken)
    {
        // Only the character count of the chapter text is logged; null text counts as 0.
        var contentLength = input.ContentText?.Length ?? 0;
        _logger.LogInformation(
            "CreateChapterAsync: sending EditionId={EditionId}, Index={Index}, Title={Title}, ContentTextChars={ContentTextChars}",
            input.EditionId, input.Index, input.Title, contentLength);

        // Times the single POST attempt; because POST is not retried, the elapsed figure covers
        // one send and its reply.
        var started = System.Diagnostics.Stopwatch.StartNew();
        HttpResponseMessage httpResponse;
        try
        {
            // Any exception here has already been logged by SendAuthenticatedAsync; the catch
            // below adds the edition, index, size and elapsed time before rethrowing.
            httpResponse = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/CreateChapter", accessToken, input);
        }
        catch (Exception ex)
        {
            // Transport-level failure (socket drop, timeout) — distinct from an application-level
            // non-success response handled below.
            started.Stop();
            _logger.LogError(ex,
                "CreateChapterAsync: transport failure after {ElapsedMs}ms for EditionId={EditionId}, Index={Index}, ContentTextChars={ContentTextChars}",
                started.ElapsedMilliseconds, input.EditionId, input.Index, contentLength);
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }

        started.Stop();
        _logger.LogInformation(
            "CreateChapterAsync: received HTTP {StatusCode} after {ElapsedMs}ms for EditionId={EditionId}, Index={Index}",
            (int)httpResponse.StatusCode, started.ElapsedMilliseconds, input.EditionId, input.Index);

        // A 401, 5xx or unreadable body does not throw here; ReadAsync turns it into a DTO, which
        // the code check below then logs.
        var result = await ReadAsync<CreateChapterResponseDto>(httpResponse, "Could not create chapter");

        // Anything but "00", including the "01" fallback and the "04" session code from ReadAsync,
        // is logged as a warning together with the HTTP status that produced it.
        if (result.ResponseCode != "00")
        {
            _logger.LogWarning(
                "CreateChapterAsync: failed for EditionId={EditionId}, Index={Index}, Title={Title}, ContentTextChars={ContentTextChars}, HttpStatus={StatusCode}, ResponseCode={ResponseCode}, ResponseMessage={ResponseMessage}",
                input.EditionId, input.Index, input.Title, contentLength,
                (int)httpResponse.StatusCode, result.ResponseCode, result.ResponseMessage);
        }
        else
        {
            _logger.LogInformation(
                "CreateChapterAsync: succeeded for EditionId={EditionId}, Index={Index}, Title={Title}",
                input.EditionId, input.Index, input.Title);
        }

        return result;
    }

    /// <summary>
    /// Update is a plain POST wrapper without the extra logging of CreateChapterAsync.
    /// </summary>
    public async Task<UpdateChapterResponseDto> UpdateChapterAsync(UpdateChapterViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/UpdateChapter", accessToken, input);
        return await ReadAsync<UpdateChapterResponseDto>(http, "Could not update chapter");
    }

    public async Task<PublishChapterResponseDto> PublishChapterAsync(PublishChapterViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/PublishChapter", accessToken, input);
        return await ReadAsync<PublishChapterResponseDto>(http, "Could not change publish state");
    }

    /// <summary>
    /// chapterId goes in the path of a GET.
    /// </summary>
    public async Task<GetChapterDetailForAuthorResponseDto> GetChapterDetailForAuthorAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/ContentAuthoring/GetChapterDetail/{chapterId}", accessToken);
        return await ReadAsync<GetChapterDetailForAuthorResponseDto>(http, "Could not load chapter");
    }

    /// <summary>
    /// Multipart rather than JSON so the optional print-ready file can travel with the form fields;
    /// the field names copy the view model's property names.
    /// </summary>
    public async Task<CreatePhysicalEditionResponseDto> CreatePhysicalEditionAsync(
        CreatePhysicalEditionViewModel input, byte[]? printReadyFileBytes, string? printReadyFileName, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/CreatePhysicalEdition");
        await ApplyAuthAsync(request, accessToken);

        // These six fields are sent on every call as text: booleans as "True" or "False", and
        // AuthorPrice with the invariant culture, so 12.5 goes as "12.5" even where the current
        // culture would write "12,5".
        using var content = new MultipartFormDataContent
        {
            { new StringContent(input.EditionId.ToString()), "EditionId" },
            { new StringContent(input.PhysicalType), "PhysicalType" },
            { new StringContent(input.PageCount.ToString()), "PageCount" },
            { new StringContent(input.AuthorPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)), "AuthorPrice" },
            { new StringContent(input.IsbnIsAttested.ToString()), "IsbnIsAttested" },
            { new StringContent(input.RequestIsbnFromJalriTia.ToString()), "RequestIsbnFromJalriTia" }
        };

        // PrintSpecRef / FixedSizeId / IsbnCode are optional, sent only when set.
        if (!string.IsNullOrEmpty(input.PrintSpecRef))
            content.Add(new StringContent(input.PrintSpecRef!), "PrintSpecRef");
        // FixedSizeId is sent only when HasValue, so 0 is still sent while null is omitted.
        if (input.FixedSizeId.HasValue)
            content.Add(new StringContent(input.FixedSizeId.Value.ToString()), "FixedSizeId");
        if (!string.IsNullOrEmpty(input.IsbnCode))
            content.Add(new StringContent(input.IsbnCode!), "IsbnCode");

        // An empty array is treated like null and no file part is added; a non-empty one is always
        // labelled application/pdf whatever its bytes, named "manuscript.pdf" when no name is
        // given.
        if (printReadyFileBytes != null && printReadyFileBytes.Length > 0)
        {
            content.Add(CreateFileContent(printReadyFileBytes, "application/pdf"), "printReadyFile",
                printReadyFileName ?? "manuscript.pdf");
        }
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<CreatePhysicalEditionResponseDto>(http, "Could not create physical edition");
    }

    /// <summary>
    /// Same multipart pattern, with the file under "manuscriptFile" and the edition id under
    /// "EditionId".
    /// </summary>
    public async Task<UploadManuscriptResponseDto> UploadManuscriptAsync(
        long editionId, byte[] fileBytes, string fileName, string contentType, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/ContentAuthoring/UploadManuscript");
        await ApplyAuthAsync(request, accessToken);

        // An empty content type falls back to application/octet-stream, but a whitespace-only one
        // is passed on, and CreateFileContent then drops the header altogether.
        using var content = new MultipartFormDataContent
        {
            { new StringContent(editionId.ToString()), "EditionId" },
            { CreateFileContent(fileBytes, string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType),
              "manuscriptFile", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadManuscriptResponseDto>(http, "Could not upload manuscript");
    }

    /// <summary>
    /// editionId is a query parameter of a GET.
    /// </summary>
    public async Task<GetPhysicalEditionsResponseDto> GetPhysicalEditionsAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/ContentAuthoring/GetPhysicalEditions?editionId={editionId}", accessToken);
        return await ReadAsync<GetPhysicalEditionsResponseDto>(http, "Could not load physical editions");
    }

    /// <summary>
    /// The body carries EditionByIdViewModel; POST, sent once.
    /// </summary>
    public async Task<SetEditionFreeResponseDto> SetEditionFreeAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/SetEditionFree", accessToken,
            new EditionByIdViewModel { EditionId = editionId });
        return await ReadAsync<SetEditionFreeResponseDto>(http, "Could not free this edition");
    }

    /// <summary>
    /// Uses the OgCredit route, unlike the ContentAuthoring route used for freeing an edition.
    /// </summary>
    public async Task<SetChapterFreeResponseDto> SetChapterFreeAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/OgCredit/SetChapterFree", accessToken,
            new ChapterByIdViewModel { ChapterId = chapterId });
        return await ReadAsync<SetChapterFreeResponseDto>(http, "Could not free this chapter");
    }

    /// <summary>
    /// Graduation posts GraduateToStandaloneViewModel once.
    /// </summary>
    public async Task<GraduateToStandaloneResponseDto> GraduateToStandaloneAsync(GraduateToStandaloneViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/ContentAuthoring/GraduateToStandalone", accessToken, input);
        return await ReadAsync<GraduateToStandaloneResponseDto>(http, "Could not graduate this edition to Standalone");
    }

    /// <summary>
    /// Overload without a physical edition; it sends the same request as the three-argument
    /// overload called with null.
    /// </summary>
    public async Task<GetBookIdentificationResponseDto> GetBookIdentificationAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Isbn/GetBookIdentification?editionId={editionId}", accessToken);
        return await ReadAsync<GetBookIdentificationResponseDto>(http, "Could not load book identification");
    }

    /// <summary>
    /// The ISBN is whatever SupplyOwnIsbnViewModel holds; no format check happens here.
    /// </summary>
    public async Task<SupplyOwnIsbnResponseDto> SupplyOwnIsbnAsync(SupplyOwnIsbnViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/SupplyOwnIsbn", accessToken, input);
        return await ReadAsync<SupplyOwnIsbnResponseDto>(http, "Could not save ISBN");
    }

    /// <summary>
    /// Adds physicalEditionId only when it has a value, so edition 9 with physical edition 4 gives
    /// "?editionId=9&amp;physicalEditionId=4".
    /// </summary>
    public async Task<GetBookIdentificationResponseDto> GetBookIdentificationAsync(long editionId, long? physicalEditionId, string accessToken)
    {
        var qs = physicalEditionId.HasValue ? $"&physicalEditionId={physicalEditionId.Value}" : string.Empty;
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Isbn/GetBookIdentification?editionId={editionId}{qs}", accessToken);
        return await ReadAsync<GetBookIdentificationResponseDto>(http, "Could not load book identification");
    }

    /// <summary>
    /// ISBN payment start posts the caller's view model once.
    /// </summary>
    public async Task<InitiateIsbnRequestPaymentResponseDto> InitiateIsbnRequestPaymentAsync(InitiateIsbnRequestPaymentViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Payments/InitiateIsbnRequestPayment", accessToken, input);
        return await ReadAsync<InitiateIsbnRequestPaymentResponseDto>(http, "Could not start ISBN payment");
    }

    /// <summary>
    /// Pool entries are added by POST; pool status below is a parameterless GET.
    /// </summary>
    public async Task<AddIsbnPoolEntriesResponseDto> AddIsbnPoolEntriesAsync(AddIsbnPoolEntriesViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AddIsbnPoolEntries", accessToken, input);
        return await ReadAsync<AddIsbnPoolEntriesResponseDto>(http, "Could not add pool entries");
    }

    public async Task<GetIsbnPoolStatusResponseDto> GetIsbnPoolStatusAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Isbn/GetIsbnPoolStatus", accessToken);
        return await ReadAsync<GetIsbnPoolStatusResponseDto>(http, "Could not load ISBN pool status");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<RunFulfillPendingIsbnAssignmentsResponseDto> RunFulfillPendingIsbnAssignmentsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/RunFulfillPendingIsbnAssignments", accessToken);
        return await ReadAsync<RunFulfillPendingIsbnAssignmentsResponseDto>(http, "Could not fulfill pending ISBN assignments");
    }

    /// <summary>
    /// Check-in recording posts the caller's view model once.
    /// </summary>
    public async Task<AssistedPublishingActionResponseDto> RecordAssistedPublishingCheckInAsync(RecordCheckInViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AssistedPublishing/RecordCheckIn", accessToken, input);
        return await ReadAsync<AssistedPublishingActionResponseDto>(http, "Could not record check-in");
    }

    /// <summary>
    /// Admin and self revoke share RevokeCheckInViewModel and the response type; only the route
    /// differs.
    /// </summary>
    public async Task<AssistedPublishingActionResponseDto> AdminRevokeAssistedPublishingCheckInAsync(RevokeCheckInViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AssistedPublishing/AdminRevokeCheckIn", accessToken, input);
        return await ReadAsync<AssistedPublishingActionResponseDto>(http, "Could not revoke check-in");
    }

    public async Task<AssistedPublishingActionResponseDto> RevokeMyAssistedPublishingCheckInAsync(RevokeCheckInViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AssistedPublishing/RevokeMyCheckIn", accessToken, input);
        return await ReadAsync<AssistedPublishingActionResponseDto>(http, "Could not revoke check-in");
    }

    /// <summary>
    /// authorUserId and page go in the query string; no pageSize is sent.
    /// </summary>
    public async Task<GetAssistedPublishingResponseDto> AdminGetAssistedPublishingAsync(long authorUserId, int page, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AssistedPublishing/AdminGetAssistedPublishing?authorUserId={authorUserId}&page={page}", accessToken);
        return await ReadAsync<GetAssistedPublishingResponseDto>(http, "Could not load assisted publishing");
    }

    /// <summary>
    /// Only page is sent.
    /// </summary>
    public async Task<GetAssistedPublishingResponseDto> GetMyAssistedPublishingAsync(int page, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AssistedPublishing/GetMyAssistedPublishing?page={page}", accessToken);
        return await ReadAsync<GetAssistedPublishingResponseDto>(http, "Could not load assisted publishing");
    }

    /// <summary>
    /// Active check-ins list is a parameterless GET.
    /// </summary>
    public async Task<ListMyActiveCheckInsResponseDto> ListMyActiveAssistedPublishingCheckInsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/AssistedPublishing/ListMyActiveCheckIns", accessToken);
        return await ReadAsync<ListMyActiveCheckInsResponseDto>(http, "Could not load check-ins");
    }

    /// <summary>
    /// Subscription grant posts the caller's view model once.
    /// </summary>
    public async Task<AdminApplySubscriptionResponseDto> AdminApplySubscriptionAsync(AdminApplySubscriptionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AdminSubscriptions/AdminApplySubscription", accessToken, input);
        return await ReadAsync<AdminApplySubscriptionResponseDto>(http, "Could not apply subscription");
    }

    /// <summary>
    /// targetUserId goes in the query string of a GET.
    /// </summary>
    public async Task<AdminListSubscriptionGrantsResponseDto> AdminListSubscriptionGrantsAsync(long targetUserId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AdminSubscriptions/AdminListSubscriptionGrants?targetUserId={targetUserId}", accessToken);
        return await ReadAsync<AdminListSubscriptionGrantsResponseDto>(http, "Could not load subscriptions");
    }

    /// <summary>
    /// filter is optional and escaped; a null or empty filter sends only the paging values.
    /// </summary>
    public async Task<AdminListIsbnRequestsResponseDto> AdminListIsbnRequestsAsync(string? filter, int page, int pageSize, string accessToken)
    {
        var qs = $"?page={page}&pageSize={pageSize}";
        if (!string.IsNullOrEmpty(filter)) qs += $"&filter={Uri.EscapeDataString(filter)}";
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Isbn/AdminListIsbnRequests" + qs, accessToken);
        return await ReadAsync<AdminListIsbnRequestsResponseDto>(http, "Could not load ISBN requests");
    }

    /// <summary>
    /// The ISBN request actions below share IsbnRequestActionResponseDto and differ only in route
    /// and view model.
    /// </summary>
    public async Task<IsbnRequestActionResponseDto> AdminGiveIsbnAsync(AdminGiveIsbnViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminGiveIsbn", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not give ISBN");
    }

    public async Task<IsbnRequestActionResponseDto> AdminWaiveIsbnRequestAsync(AdminWaiveIsbnRequestViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminWaiveIsbnRequest", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not waive ISBN request");
    }

    public async Task<IsbnRequestActionResponseDto> AdminMarkIsbnRequestSubmittedAsync(AdminMarkIsbnRequestSubmittedViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminMarkIsbnRequestSubmitted", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not update ISBN request");
    }

    public async Task<IsbnRequestActionResponseDto> AdminFulfilIsbnRequestAsync(AdminFulfilIsbnRequestViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminFulfilIsbnRequest", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not fulfil ISBN request");
    }

    public async Task<IsbnRequestActionResponseDto> AdminRejectIsbnRequestAsync(AdminRejectIsbnRequestViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminRejectIsbnRequest", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not reject ISBN request");
    }

    public async Task<IsbnRequestActionResponseDto> AdminMarkIsbnRequestRefundedAsync(AdminIsbnRequestByIdViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Isbn/AdminMarkIsbnRequestRefunded", accessToken, input);
        return await ReadAsync<IsbnRequestActionResponseDto>(http, "Could not record refund");
    }

    /// <summary>
    /// Version bump posts the caller's view model once.
    /// </summary>
    public async Task<BumpStandaloneVersionResponseDto> BumpStandaloneVersionAsync(BumpStandaloneVersionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Versioning/BumpStandaloneVersion", accessToken, input);
        return await ReadAsync<BumpStandaloneVersionResponseDto>(http, "Could not bump version");
    }

    /// <summary>
    /// Version listings are GETs keyed by a query-string id.
    /// </summary>
    public async Task<ListStandaloneVersionsResponseDto> ListStandaloneVersionsAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Versioning/ListStandaloneVersions?editionId={editionId}", accessToken);
        return await ReadAsync<ListStandaloneVersionsResponseDto>(http, "Could not load version history");
    }

    /// <summary>
    /// chapterId is a query parameter here, not a path segment.
    /// </summary>
    public async Task<ListChapterVersionsResponseDto> ListChapterVersionsAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Versioning/ListChapterVersions?chapterId={chapterId}", accessToken);
        return await ReadAsync<ListChapterVersionsResponseDto>(http, "Could not load version history");
    }

    /// <summary>
    /// The edition id is wrapped in EditionByIdViewModel; sent once.
    /// </summary>
    public async Task<GenerateStoryWikiResponseDto> GenerateStoryWikiAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/GenerateStoryWiki", accessToken,
            new EditionByIdViewModel { EditionId = editionId });
        return await ReadAsync<GenerateStoryWikiResponseDto>(http, "Could not generate story wiki");
    }

    public async Task<ListStoryWikiResponseDto> ListStoryWikiAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AiTools/ListStoryWiki?editionId={editionId}", accessToken);
        return await ReadAsync<ListStoryWikiResponseDto>(http, "Could not load story wiki");
    }

    /// <summary>
    /// Wiki entry update posts the caller's view model once.
    /// </summary>
    public async Task<UpdateStoryWikiEntryResponseDto> UpdateStoryWikiEntryAsync(UpdateStoryWikiEntryViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/UpdateStoryWikiEntry", accessToken, input);
        return await ReadAsync<UpdateStoryWikiEntryResponseDto>(http, "Could not save wiki entry");
    }

    /// <summary>
    /// Continuity flags are listed by edition id in the query string and updated by the POST below.
    /// </summary>
    public async Task<ListContinuityFlagsResponseDto> ListContinuityFlagsAsync(long editionId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AiTools/ListContinuityFlags?editionId={editionId}", accessToken);
        return await ReadAsync<ListContinuityFlagsResponseDto>(http, "Could not load continuity flags");
    }

    public async Task<UpdateContinuityFlagStatusResponseDto> UpdateContinuityFlagStatusAsync(UpdateContinuityFlagStatusViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AiTools/UpdateContinuityFlagStatus", accessToken, input);
        return await ReadAsync<UpdateContinuityFlagStatusResponseDto>(http, "Could not update continuity flag");
    }

    /// <summary>
    /// Confirm and reject each post TitleByIdViewModel to the AuthorLink routes.
    /// </summary>
    public async Task<ConfirmAuthorLinkResponseDto> ConfirmAuthorLinkAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AuthorLink/ConfirmAuthorLink", accessToken, new TitleByIdViewModel { TitleId = titleId });
        return await ReadAsync<ConfirmAuthorLinkResponseDto>(http, "Could not confirm author link");
    }

    public async Task<RejectAuthorLinkResponseDto> RejectAuthorLinkAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/AuthorLink/RejectAuthorLink", accessToken, new TitleByIdViewModel { TitleId = titleId });
        return await ReadAsync<RejectAuthorLinkResponseDto>(http, "Could not reject author link");
    }

    /// <summary>
    /// Region pricing is set by POST, listed by GET and removed by POST.
    /// </summary>
    public async Task<SetRegionPricingResponseDto> SetRegionPricingAsync(SetRegionPricingViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PublisherOperations/SetRegionPricing", accessToken, input);
        return await ReadAsync<SetRegionPricingResponseDto>(http, "Could not save region pricing");
    }

    /// <summary>
    /// publisherId is a query parameter of a GET.
    /// </summary>
    public async Task<ListRegionPricingResponseDto> ListRegionPricingAsync(long publisherId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PublisherOperations/ListRegionPricing?publisherId={publisherId}", accessToken);
        return await ReadAsync<ListRegionPricingResponseDto>(http, "Could not load region pricing");
    }

    /// <summary>
    /// The pricing row id is wrapped in RegionPricingByIdViewModel.
    /// </summary>
    public async Task<RemoveRegionPricingResponseDto> RemoveRegionPricingAsync(long id, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PublisherOperations/RemoveRegionPricing", accessToken,
            new RegionPricingByIdViewModel { Id = id });
        return await ReadAsync<RemoveRegionPricingResponseDto>(http, "Could not remove region pricing");
    }

    /// <summary>
    /// Press access requests are submitted by POST and listed per publisher by GET.
    /// </summary>
    public async Task<SubmitPressAccessRequestResponseDto> SubmitPressAccessRequestAsync(SubmitPressAccessRequestViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PublisherOperations/SubmitPressAccessRequest", accessToken, input);
        return await ReadAsync<SubmitPressAccessRequestResponseDto>(http, "Could not submit request");
    }

    public async Task<ListMyPressAccessRequestsResponseDto> ListMyPressAccessRequestsAsync(long publisherId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PublisherOperations/ListMyPressAccessRequests?publisherId={publisherId}", accessToken);
        return await ReadAsync<ListMyPressAccessRequestsResponseDto>(http, "Could not load requests");
    }

    public async Task<GetActiveGrantsResponseDto> GetMyActivePressAccessGrantsAsync(long publisherId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PublisherOperations/GetMyActivePressAccessGrants?publisherId={publisherId}", accessToken);
        return await ReadAsync<GetActiveGrantsResponseDto>(http, "Could not load your press access status");
    }

    /// <summary>
    /// Parameterless GET on the PublisherAccess controller, not PublisherOperations.
    /// </summary>
    public async Task<ListPendingPressAccessRequestsResponseDto> ListPendingPressAccessRequestsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/PublisherAccess/ListPendingPressAccessRequests", accessToken);
        return await ReadAsync<ListPendingPressAccessRequestsResponseDto>(http, "Could not load pending requests");
    }

    /// <summary>
    /// Resolution posts the caller's view model once.
    /// </summary>
    public async Task<ResolvePressAccessRequestResponseDto> ResolvePressAccessRequestAsync(ResolvePressAccessRequestViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PublisherAccess/ResolvePressAccessRequest", accessToken, input);
        return await ReadAsync<ResolvePressAccessRequestResponseDto>(http, "Could not resolve request");
    }

    /// <summary>
    /// Registration of press, publisher and transport are POSTs with the caller's view model.
    /// </summary>
    public async Task<RegisterPressResponseDto> RegisterPressAsync(RegisterPressViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/RegisterPress", accessToken, input);
        return await ReadAsync<RegisterPressResponseDto>(http, "Could not register press");
    }
    
    public async Task<RegisterPublisherResponseDto> RegisterPublisherAsync(RegisterPublisherViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/RegisterPublisher", accessToken, input);
        return await ReadAsync<RegisterPublisherResponseDto>(http, "Could not register publisher");
    }

    public async Task<RegisterTransportResponseDto> RegisterTransportAsync(RegisterTransportViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/RegisterTransport", accessToken, input);
        return await ReadAsync<RegisterTransportResponseDto>(http, "Could not register transporter");
    }

    /// <summary>
    /// Parameterless GET of the caller's businesses.
    /// </summary>
    public async Task<GetMyBusinessesResponseDto> GetMyBusinessesAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Marketplace/GetMyBusinesses", accessToken);
        return await ReadAsync<GetMyBusinessesResponseDto>(http, "Could not load your businesses");
    }

    public async Task<AdminListBusinessesResponseDto> AdminListBusinessesAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Marketplace/AdminListBusinesses", accessToken);
        return await ReadAsync<AdminListBusinessesResponseDto>(http, "Could not load businesses");
    }

    /// <summary>
    /// Operator add and remove each post their own view model once.
    /// </summary>
    public async Task<AddBusinessOperatorResponseDto> AddBusinessOperatorAsync(AddBusinessOperatorViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/AddBusinessOperator", accessToken, input);
        return await ReadAsync<AddBusinessOperatorResponseDto>(http, "Could not add operator");
    }

    public async Task<RemoveBusinessOperatorResponseDto> RemoveBusinessOperatorAsync(RemoveBusinessOperatorViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/RemoveBusinessOperator", accessToken, input);
        return await ReadAsync<RemoveBusinessOperatorResponseDto>(http, "Could not remove operator");
    }

    /// <summary>
    /// Takes no token at all, so the vocabulary can be loaded before sign-in; sent once with no
    /// retry.
    /// </summary>
    public async Task<GetPrintVocabResponseDto> GetPrintVocabAsync()
    {
        // No auth.
        var http = await _http.GetAsync("api/PrintVocab/GetPrintVocab");
        return await ReadAsync<GetPrintVocabResponseDto>(http, "Could not load print vocabulary");
    }

    public async Task<DeclareCapabilityResponseDto> DeclareCapabilityAsync(DeclareCapabilityViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PressCapability/DeclareCapability", accessToken, input);
        return await ReadAsync<DeclareCapabilityResponseDto>(http, "Could not declare capability");
    }

    /// <summary>
    /// Pricing is set by POST, while GetPressCapabilitiesAsync below reads capabilities
    /// anonymously.
    /// </summary>
    public async Task<SetPricingResponseDto> SetPricingAsync(SetPricingViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PressCapability/SetPricing", accessToken, input);
        return await ReadAsync<SetPricingResponseDto>(http, "Could not set pricing");
    }

    public async Task<GetPressCapabilitiesResponseDto> GetPressCapabilitiesAsync(long pressId)
    {
        // Anonymous — public information.
        var http = await _http.GetAsync($"api/PressCapability/GetPressCapabilities/{pressId}");
        return await ReadAsync<GetPressCapabilitiesResponseDto>(http, "Could not load press capabilities");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<GetOrdersToFulfillResponseDto> GetOrdersToFulfillAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Orders/GetOrdersToFulfill", accessToken);
        return await ReadAsync<GetOrdersToFulfillResponseDto>(http, "Could not load orders");
    }

    /// <summary>
    /// Proposals are POSTs; the admin-side creations of the same vocabulary items further down use
    /// separate Create routes.
    /// </summary>
    public async Task<ProposePrintMaterialResponseDto> ProposePrintMaterialAsync(ProposePrintMaterialViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/ProposePrintMaterial", accessToken, input);
        return await ReadAsync<ProposePrintMaterialResponseDto>(http, "Could not propose print material");
    }

    public async Task<ProposePrintSizeResponseDto> ProposePrintSizeAsync(ProposePrintSizeViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/ProposePrintSize", accessToken, input);
        return await ReadAsync<ProposePrintSizeResponseDto>(http, "Could not propose print size");
    }

    public async Task<ProposePrintOptionResponseDto> ProposePrintOptionAsync(ProposePrintOptionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/ProposePrintOption", accessToken, input);
        return await ReadAsync<ProposePrintOptionResponseDto>(http, "Could not propose print option");
    }

    /// <summary>
    /// pressId is a query parameter.
    /// </summary>
    public async Task<GetMyPrintVocabProposalsResponseDto> GetMyPrintVocabProposalsAsync(long pressId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/PrintVocab/GetMyPrintVocabProposals?pressId={pressId}", accessToken);
        return await ReadAsync<GetMyPrintVocabProposalsResponseDto>(http, "Could not load your proposals");
    }

    public async Task<GetPendingPrintVocabProposalsResponseDto> GetPendingPrintVocabProposalsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/PrintVocab/GetPendingPrintVocabProposals", accessToken);
        return await ReadAsync<GetPendingPrintVocabProposalsResponseDto>(http, "Could not load pending proposals");
    }

    /// <summary>
    /// Resolution of a proposal posts the caller's view model once.
    /// </summary>
    public async Task<ResolvePrintVocabProposalResponseDto> ResolvePrintVocabProposalAsync(ResolvePrintVocabProposalViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/ResolvePrintVocabProposal", accessToken, input);
        return await ReadAsync<ResolvePrintVocabProposalResponseDto>(http, "Could not resolve proposal");
    }

    public async Task<GetOpenDisputesResponseDto> GetOpenDisputesAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Orders/GetOpenDisputes", accessToken);
        return await ReadAsync<GetOpenDisputesResponseDto>(http, "Could not load open disputes");
    }

    /// <summary>
    /// Dispute resolution posts the caller's view model once.
    /// </summary>
    public async Task<ResolveDisputeResponseDto> ResolveDisputeAsync(ResolveDisputeViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/ResolveDispute", accessToken, input);
        return await ReadAsync<ResolveDisputeResponseDto>(http, "Could not resolve dispute");
    }

    /// <summary>
    /// Body-less POST, sent once.
    /// </summary>
    public async Task<RunEscrowAutoReleaseResponseDto> RunEscrowAutoReleaseAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/RunEscrowAutoRelease", accessToken);
        return await ReadAsync<RunEscrowAutoReleaseResponseDto>(http, "Could not run escrow auto-release sweep");
    }

    /// <summary>
    /// Builds MarkDeliveredViewModel from the id, while other order actions use OrderByIdViewModel.
    /// </summary>
    public async Task<MarkDeliveredResponseDto> MarkDeliveredAsync(long orderId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/MarkDelivered", accessToken,
            new MarkDeliveredViewModel { OrderId = orderId });
        return await ReadAsync<MarkDeliveredResponseDto>(http, "Could not mark order delivered");
    }

    /// <summary>
    /// Accept uses OrderByIdViewModel, the same wrapper as ConfirmReceiptFromPressAsync.
    /// </summary>
    public async Task<AcceptPrintJobResponseDto> AcceptPrintJobAsync(long orderId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/AcceptPrintJob", accessToken,
            new OrderByIdViewModel { OrderId = orderId });
        return await ReadAsync<AcceptPrintJobResponseDto>(http, "Could not accept print job");
    }

    /// <summary>
    /// reason may be null and is then serialized as null inside the body.
    /// </summary>
    public async Task<RejectPrintJobResponseDto> RejectPrintJobAsync(long orderId, string? reason, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/RejectPrintJob", accessToken,
            new RejectPrintJobViewModel { OrderId = orderId, Reason = reason });
        return await ReadAsync<RejectPrintJobResponseDto>(http, "Could not reject print job");
    }

    /// <summary>
    /// status is a free string passed through without checks here.
    /// </summary>
    public async Task<UpdatePrintJobStatusResponseDto> UpdatePrintJobStatusAsync(long orderId, string status, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/UpdatePrintJobStatus", accessToken,
            new UpdatePrintJobStatusViewModel { OrderId = orderId, Status = status });
        return await ReadAsync<UpdatePrintJobStatusResponseDto>(http, "Could not update print job status");
    }

    /// <summary>
    /// Multipart like the other uploads, but the file part is a bare ByteArrayContent with no
    /// Content-Type header, and evidenceType travels as a text part.
    /// </summary>
    public async Task<UploadPrintEvidenceResponseDto> UploadPrintEvidenceAsync(long orderId, string evidenceType, byte[] imageBytes, string fileName, string accessToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, "api/Orders/UploadPrintEvidence");
        await ApplyAuthAsync(request, accessToken);

        using var content = new MultipartFormDataContent
        {
            { new StringContent(orderId.ToString()), "orderId" },
            { new StringContent(evidenceType), "evidenceType" },
            { new ByteArrayContent(imageBytes), "file", fileName }
        };
        request.Content = content;

        var http = await _http.SendAsync(request);
        return await ReadAsync<UploadPrintEvidenceResponseDto>(http, "Could not upload evidence");
    }

    /// <summary>
    /// Press and transporter ids go together in one CreateHandoverBatchViewModel body.
    /// </summary>
    public async Task<CreateHandoverBatchResponseDto> CreateHandoverBatchAsync(long pressId, long transporterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/HandoverBatch/CreateBatch", accessToken,
            new CreateHandoverBatchViewModel { PressId = pressId, TransporterId = transporterId });
        return await ReadAsync<CreateHandoverBatchResponseDto>(http, "Could not create handover batch");
    }

    /// <summary>
    /// Batch and order ids go in one ScanOrderIntoBatchViewModel body, posted once.
    /// </summary>
    public async Task<ScanOrderIntoBatchResponseDto> ScanOrderIntoBatchAsync(long handoverBatchId, long orderId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/HandoverBatch/ScanOrderIntoBatch", accessToken,
            new ScanOrderIntoBatchViewModel { HandoverBatchId = handoverBatchId, OrderId = orderId });
        return await ReadAsync<ScanOrderIntoBatchResponseDto>(http, "Could not scan order into batch");
    }

    /// <summary>
    /// pressId is a query parameter.
    /// </summary>
    public async Task<ListMyHandoverBatchesResponseDto> ListMyHandoverBatchesAsync(long pressId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/HandoverBatch/ListMyBatches?pressId={pressId}", accessToken);
        return await ReadAsync<ListMyHandoverBatchesResponseDto>(http, "Could not load handover batches");
    }

    /// <summary>
    /// Reviews for press and transport are GETs keyed by query-string ids.
    /// </summary>
    public async Task<ListReviewsForPressResponseDto> ListReviewsForPressAsync(long pressId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Reviews/ListReviewsForPress?pressId={pressId}", accessToken);
        return await ReadAsync<ListReviewsForPressResponseDto>(http, "Could not load reviews");
    }

    public async Task<ListReviewsForTransportResponseDto> ListReviewsForTransportAsync(long transporterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Reviews/ListReviewsForTransport?transporterId={transporterId}", accessToken);
        return await ReadAsync<ListReviewsForTransportResponseDto>(http, "Could not load reviews");
    }

    /// <summary>
    /// Transport pricing mirrors the publisher region pricing calls, on the TransportPricing routes
    /// and view models.
    /// </summary>
    public async Task<SetTransportRegionPricingResponseDto> SetTransportRegionPricingAsync(SetTransportRegionPricingViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/TransportPricing/SetRegionPricing", accessToken, input);
        return await ReadAsync<SetTransportRegionPricingResponseDto>(http, "Could not save region pricing");
    }

    public async Task<ListTransportRegionPricingResponseDto> ListTransportRegionPricingAsync(long transporterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/TransportPricing/ListRegionPricing?transporterId={transporterId}", accessToken);
        return await ReadAsync<ListTransportRegionPricingResponseDto>(http, "Could not load region pricing");
    }

    /// <summary>
    /// The row id is wrapped in TransportRegionPricingByIdViewModel.
    /// </summary>
    public async Task<RemoveTransportRegionPricingResponseDto> RemoveTransportRegionPricingAsync(long id, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/TransportPricing/RemoveRegionPricing", accessToken,
            new TransportRegionPricingByIdViewModel { Id = id });
        return await ReadAsync<RemoveTransportRegionPricingResponseDto>(http, "Could not remove region pricing");
    }
    /// <summary>
    /// Confirmation of receipt is a POST and is sent once.
    /// </summary>
    public async Task<ConfirmReceiptFromPressResponseDto> ConfirmReceiptFromPressAsync(long orderId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/ConfirmReceiptFromPress", accessToken,
            new OrderByIdViewModel { OrderId = orderId });
        return await ReadAsync<ConfirmReceiptFromPressResponseDto>(http, "Could not confirm receipt");
    }

    /// <summary>
    /// status is passed as given inside UpdateDeliveryStatusViewModel.
    /// </summary>
    public async Task<UpdateDeliveryStatusResponseDto> UpdateDeliveryStatusAsync(long orderId, string status, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Orders/UpdateDeliveryStatus", accessToken,
            new UpdateDeliveryStatusViewModel { OrderId = orderId, Status = status });
        return await ReadAsync<UpdateDeliveryStatusResponseDto>(http, "Could not update delivery status");
    }

    /// <summary>
    /// Role changes are POSTs; the reads below use a path id or no parameters.
    /// </summary>
    public async Task<AssignRoleResponseDto> AssignRoleAsync(AssignRoleViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/RoleManagement/AssignRole", accessToken, input);
        return await ReadAsync<AssignRoleResponseDto>(http, "Could not assign role");
    }

    public async Task<RevokeRoleResponseDto> RevokeRoleAsync(RevokeRoleViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/RoleManagement/RevokeRole", accessToken, input);
        return await ReadAsync<RevokeRoleResponseDto>(http, "Could not revoke role");
    }

    /// <summary>
    /// targetUserId goes in the path.
    /// </summary>
    public async Task<GetUserRolesResponseDto> GetUserRolesAsync(long targetUserId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/RoleManagement/GetUserRoles/{targetUserId}", accessToken);
        return await ReadAsync<GetUserRolesResponseDto>(http, "Could not load roles");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<GetStaffMembersResponseDto> GetStaffMembersAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/RoleManagement/GetStaffMembers", accessToken);
        return await ReadAsync<GetStaffMembersResponseDto>(http, "Could not load staff members");
    }

    /// <summary>
    /// Builds the query from page and pageSize and adds each filter only when set; entity name
    /// "Title", id "17" and user 5 on page 1 of 50 give
    /// "?page=1&amp;pageSize=50&amp;entityName=Title&amp;entityId=17&amp;userId=5".
    /// </summary>
    public async Task<GetAuditLogsResponseDto> GetAuditLogsAsync(string? entityName, string? entityId, long? userId, int page, int pageSize, string accessToken)
    {
        var qs = $"?page={page}&pageSize={pageSize}";
        if (!string.IsNullOrEmpty(entityName)) qs += $"&entityName={Uri.EscapeDataString(entityName)}";
        if (!string.IsNullOrEmpty(entityId)) qs += $"&entityId={Uri.EscapeDataString(entityId)}";
        if (userId.HasValue) qs += $"&userId={userId.Value}";
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/AuditLog/GetAuditLogs" + qs, accessToken);
        return await ReadAsync<GetAuditLogsResponseDto>(http, "Could not load audit logs");
    }

    /// <summary>
    /// Coin grants and transaction exclusions are POSTs and never resent.
    /// </summary>
    public async Task<AdminGrantCoinsResponseDto> AdminGrantCoinsAsync(AdminGrantCoinsViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/AdminGrantCoins", accessToken, input);
        return await ReadAsync<AdminGrantCoinsResponseDto>(http, "Could not grant coins");
    }

    public async Task<ExcludeTransactionResponseDto> ExcludeTransactionAsync(ExcludeTransactionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Ledger/ExcludeTransaction", accessToken, input);
        return await ReadAsync<ExcludeTransactionResponseDto>(http, "Could not exclude transaction");
    }

    /// <summary>
    /// All three values are numbers placed directly into the query string.
    /// </summary>
    public async Task<AdminListUserTransactionsResponseDto> AdminListUserTransactionsAsync(long targetUserId, int page, int pageSize, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/Ledger/AdminListUserTransactions?targetUserId={targetUserId}&page={page}&pageSize={pageSize}", accessToken);
        return await ReadAsync<AdminListUserTransactionsResponseDto>(http, "Could not load transaction history");
    }

    /// <summary>
    /// search is dropped only when null or empty, so whitespace is escaped and sent, unlike
    /// ListTitlesAsync, which drops whitespace-only text.
    /// </summary>
    public async Task<AdminListTitlesResponseDto> AdminListTitlesAsync(string? search, long? authorUserId, int page, int pageSize, string accessToken)
    {
        var qs = $"?page={page}&pageSize={pageSize}";
        if (!string.IsNullOrEmpty(search)) qs += $"&search={Uri.EscapeDataString(search)}";
        if (authorUserId.HasValue) qs += $"&authorUserId={authorUserId.Value}";
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/AdminBooks/AdminListTitles" + qs, accessToken);
        return await ReadAsync<AdminListTitlesResponseDto>(http, "Could not load books");
    }

    /// <summary>
    /// titleId is a query parameter here, not a path segment as in GetTitleDetailForAuthorAsync.
    /// </summary>
    public async Task<AdminGetTitleResponseDto> AdminGetTitleAsync(long titleId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, $"api/AdminBooks/AdminGetTitle?titleId={titleId}", accessToken);
        return await ReadAsync<AdminGetTitleResponseDto>(http, "Could not load book");
    }

    /// <summary>
    /// Same paging and search rules as AdminListTitlesAsync.
    /// </summary>
    public async Task<AdminListUsersResponseDto> AdminListUsersAsync(string? search, int page, int pageSize, string accessToken)
    {
        var qs = $"?page={page}&pageSize={pageSize}";
        if (!string.IsNullOrEmpty(search)) qs += $"&search={Uri.EscapeDataString(search)}";
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/UserManagement/AdminListUsers" + qs, accessToken);
        return await ReadAsync<AdminListUsersResponseDto>(http, "Could not load users");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<GetIntegrityFlagsResponseDto> GetIntegrityFlagsAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Ledger/GetIntegrityFlags", accessToken);
        return await ReadAsync<GetIntegrityFlagsResponseDto>(http, "Could not load integrity flags");
    }

    /// <summary>
    /// Admin creation of print vocabulary entries; each is a POST with its own view model.
    /// </summary>
    public async Task<CreatePrintMaterialResponseDto> CreatePrintMaterialAsync(CreatePrintMaterialViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/CreatePrintMaterial", accessToken, input);
        return await ReadAsync<CreatePrintMaterialResponseDto>(http, "Could not create material");
    }

    public async Task<CreatePrintSizeResponseDto> CreatePrintSizeAsync(CreatePrintSizeViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/CreatePrintSize", accessToken, input);
        return await ReadAsync<CreatePrintSizeResponseDto>(http, "Could not create size");
    }

    /// <summary>
    /// Size updates post UpdatePrintSizeViewModel once.
    /// </summary>
    public async Task<UpdatePrintSizeResponseDto> UpdatePrintSizeAsync(UpdatePrintSizeViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/UpdatePrintSize", accessToken, input);
        return await ReadAsync<UpdatePrintSizeResponseDto>(http, "Could not update size dimensions");
    }

    public async Task<CreatePrintOptionResponseDto> CreatePrintOptionAsync(CreatePrintOptionViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PrintVocab/CreatePrintOption", accessToken, input);
        return await ReadAsync<CreatePrintOptionResponseDto>(http, "Could not create option");
    }

    // ===== Publisher/Press Business Verification (KYB) and Press Profile (KYP) =====

    public async Task<SetKybStatusResponseDto> SetKybStatusAsync(SetKybStatusViewModel input, string accessToken)
    {
        // KYB status, verification start and confirmation all go to the Marketplace controller as
        // POSTs.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/SetKybStatus", accessToken, input);
        return await ReadAsync<SetKybStatusResponseDto>(http, "Could not set KYB status");
    }

    public async Task<StartKybVerificationResponseDto> StartKybVerificationAsync(StartKybVerificationViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/StartKybVerification", accessToken, input);
        return await ReadAsync<StartKybVerificationResponseDto>(http, "Could not start business verification");
    }

    public async Task<ConfirmKybVerificationResponseDto> ConfirmKybVerificationAsync(ConfirmKybVerificationViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/ConfirmKybVerification", accessToken, input);
        return await ReadAsync<ConfirmKybVerificationResponseDto>(http, "Could not confirm business verification");
    }

    /// <summary>
    /// Press profile flags are set by a POST sent once.
    /// </summary>
    public async Task<SetPressProfileFlagsResponseDto> SetPressProfileFlagsAsync(SetPressProfileFlagsViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Marketplace/SetPressProfileFlags", accessToken, input);
        return await ReadAsync<SetPressProfileFlagsResponseDto>(http, "Could not set press profile flags");
    }

    /// <summary>
    /// KYC status is set through the UserManagement controller.
    /// </summary>
    public async Task<SetUserKycStatusResponseDto> SetUserKycStatusAsync(SetUserKycStatusViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/SetUserKycStatus", accessToken, input);
        return await ReadAsync<SetUserKycStatusResponseDto>(http, "Could not set KYC status");
    }

    // ===== Accountability + Content Values =====

    public async Task<DecodeContentWatermarkResponseDto> DecodeContentWatermarkAsync(string text, string accessToken)
    {
        // The text is wrapped in DecodeContentWatermarkViewModel and sent in the JSON body, so its
        // length is not bound by URL limits.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Accountability/DecodeContentWatermark", accessToken,
            new DecodeContentWatermarkViewModel { Text = text });
        return await ReadAsync<DecodeContentWatermarkResponseDto>(http, "Could not decode watermark");
    }

    /// <summary>
    /// Parameterless GET.
    /// </summary>
    public async Task<ListFlaggedChaptersResponseDto> ListFlaggedChaptersAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/ContentModeration/ListFlaggedChapters", accessToken);
        return await ReadAsync<ListFlaggedChaptersResponseDto>(http, "Could not load flagged chapters");
    }

    /// <summary>
    /// Body-less POST with the chapter id in the path.
    /// </summary>
    public async Task<ApproveChapterResponseDto> ApproveChapterAsync(long chapterId, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, $"api/ContentModeration/ApproveChapter/{chapterId}", accessToken);
        return await ReadAsync<ApproveChapterResponseDto>(http, "Could not approve chapter");
    }

    // ===== Terms & Policy Versioning (anonymous; public Terms/Privacy/AUP documents) =====

    public async Task<GetCurrentTermsResponseDto> GetCurrentTermsAsync(string docType)
    {
        // Anonymous GET; docType is escaped as one path segment and no retry applies.
        var http = await _http.GetAsync($"api/Terms/GetCurrentTerms/{Uri.EscapeDataString(docType)}");
        return await ReadAsync<GetCurrentTermsResponseDto>(http, "Could not load this document");
    }

    // ===== Admin-only =====

    public async Task<PublishTermsVersionResponseDto> PublishTermsVersionAsync(PublishTermsVersionViewModel input, string accessToken)
    {
        // Publishing a terms version is a POST sent once.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Terms/PublishTermsVersion", accessToken, input);
        return await ReadAsync<PublishTermsVersionResponseDto>(http, "Could not publish this version");
    }

    // ===== Privacy gate (a signed-in member confirms they've read the current terms) =====

    public async Task<AcceptTermsResponseDto> AcceptTermsAsync(AcceptTermsViewModel input, string accessToken)
    {
        // Acceptance is a POST; a 401 here returns code "04", so an expired session shows as the
        // sign-in message rather than a failed confirmation.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/Terms/AcceptTerms", accessToken, input);
        return await ReadAsync<AcceptTermsResponseDto>(http, "Could not confirm — please try again");
    }

    /// <summary>
    /// Gate status is a parameterless GET.
    /// </summary>
    public async Task<GetPrivacyGateStatusResponseDto> GetPrivacyGateStatusAsync(string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/Terms/GetPrivacyGateStatus", accessToken);
        return await ReadAsync<GetPrivacyGateStatusResponseDto>(http, "Could not check privacy confirmation status");
    }

    // ===== Platform settings (Admin only) =====

    public async Task<GetSettingsResponseDto> GetPlatformSettingsAsync(string accessToken)
    {
        // Settings read is a parameterless GET; the update below is a POST.
        var http = await SendAuthenticatedAsync(HttpMethod.Get, "api/PlatformSettings/GetSettings", accessToken);
        return await ReadAsync<GetSettingsResponseDto>(http, "Could not load platform settings");
    }

    public async Task<UpdateSettingResponseDto> UpdatePlatformSettingAsync(UpdateSettingViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/PlatformSettings/UpdateSetting", accessToken, input);
        return await ReadAsync<UpdateSettingResponseDto>(http, "Could not update this setting");
    }

    // ===== Account deletion =====

    public async Task<DeleteAccountResponseDto> DeleteAccountAsync(UserByIdViewModel input, string accessToken)
    {
        // Takes UserByIdViewModel as the body; this call and its confirmation are separate POSTs,
        // each sent once.
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/DeleteAccount", accessToken, input);
        return await ReadAsync<DeleteAccountResponseDto>(http, "Could not start account deletion");
    }

    /// <summary>
    /// Confirmation posts the caller's view model once.
    /// </summary>
    public async Task<ConfirmDeleteAccountResponseDto> ConfirmDeleteAccountAsync(ConfirmDeleteAccountViewModel input, string accessToken)
    {
        var http = await SendAuthenticatedAsync(HttpMethod.Post, "api/UserManagement/ConfirmDeleteAccount", accessToken, input);
        return await ReadAsync<ConfirmDeleteAccountResponseDto>(http, "Could not confirm account deletion");
    }

    // ===== Helpers =====

    private async Task<HttpResponseMessage> SendAuthenticatedAsync(HttpMethod method, string url, string accessToken, object? body = null)
    {
        // For GET requests, transient network failures (connection dropped, timeout) and 5xx responses get
        // retried with a short backoff. Other methods are sent once. 4xx responses are a definitive answer
        // from the server and are NOT retried.
        HttpResponseMessage? lastResponse = null;
        // Trace for a GET that keeps failing: attempt 1 fails and waits 300 ms, attempt 2 fails
        // and waits 900 ms, and attempt 3 is the last, so its exception is rethrown or its 5xx
        // reply returned. A POST is already on its last attempt at attempt 1 and leaves after one
        // pass.
        for (var attempt = 1; attempt <= MaxSendAttempts; attempt++)
        {
            // A non-GET method counts as the last attempt from the start, which is what limits
            // POST and other methods to a single send.
            var isLastAttempt = attempt == MaxSendAttempts || method != HttpMethod.Get;

            // A fresh message is built on every pass because HttpClient refuses to send the same
            // HttpRequestMessage twice; the using declaration disposes each one at the end of its
            // pass.
            using var request = new HttpRequestMessage(method, url);
            // Auth is reapplied on each attempt, so the act-as provider is consulted again on
            // every retry.
            await ApplyAuthAsync(request, accessToken);
            // The body is serialized again for each attempt; a null body leaves the request with
            // no content.
            if (body != null) request.Content = JsonContent.Create(body);

            HttpResponseMessage response;
            try
            {
                response = await _http.SendAsync(request);
            }
            catch (Exception ex) when (!isLastAttempt && IsTransientSendException(ex))
            {
                // Only attempts before the last whose exception is HttpRequestException,
                // TaskCanceledException, IOException or SocketException reach here; any other
                // exception, or any exception on the last attempt, falls to the next catch.
                _logger.LogWarning(ex,
                    "SendAuthenticatedAsync: transient send failure on attempt {Attempt}/{MaxAttempts} for {Method} {Url} — retrying",
                    attempt, MaxSendAttempts, method, url);
                // attempt is 1 or 2 here, so the index is 0 or 1; raising MaxSendAttempts needs
                // matching entries added to RetryDelays.
                await Task.Delay(RetryDelays[attempt - 1]);
                continue;
            }
            catch (Exception ex)
            {
                // Logged as an error and rethrown unchanged, so callers see the original exception
                // type.
                _logger.LogError(ex,
                    "SendAuthenticatedAsync: send failed (non-retryable or last attempt {Attempt}/{MaxAttempts}) for {Method} {Url}",
                    attempt, MaxSendAttempts, method, url);
                throw;
            }

            // Only 500 and above triggers another attempt; a reply below 500, or any reply on the
            // last attempt, falls through and is returned for ReadAsync to map.
            if (!isLastAttempt && (int)response.StatusCode >= 500)
            {
                _logger.LogWarning(
                    "SendAuthenticatedAsync: got HTTP {StatusCode} on attempt {Attempt}/{MaxAttempts} for {Method} {Url} — retrying",
                    (int)response.StatusCode, attempt, MaxSendAttempts, method, url);
                // The discarded reply is disposed before waiting, so its connection and buffer are
                // released instead of being held across the delay.
                response.Dispose();
                await Task.Delay(RetryDelays[attempt - 1]);
                continue;
            }

            lastResponse = response;
            break;
        }

        // Each pass either continues, which can only happen before the last attempt, breaks with a
        // response, or throws, so this guard fires only if a change to the loop breaks that rule.
        return lastResponse ?? throw new InvalidOperationException("SendAuthenticatedAsync: retry loop exited without a response.");
    }

    /// <summary>
    /// Decides which send exceptions count as transient; no cancellation token is passed to
    /// SendAsync, so a TaskCanceledException here cannot come from a caller's token.
    /// </summary>
    private static bool IsTransientSendException(Exception ex)
        => ex is HttpRequestException or TaskCanceledException or IOException or System.Net.Sockets.SocketException;

    /// <summary>
    /// Maps any HTTP reply to a TResponse without throwing on HTTP or JSON problems: 401 gives code
    /// "04", a body that parses gives the parsed object whatever the status, and anything else
    /// gives code "01" with fallbackMessage. The new() and IBaseResponse constraints let it build
    /// these objects for any response type.
    /// </summary>
    private async Task<TResponse> ReadAsync<TResponse>(HttpResponseMessage httpResponse, string fallbackMessage) where TResponse : class, IBaseResponse, new()
    {
        // Checked before the body is read, so a 401 body is never parsed, even if it holds a JSON
        // error of the right shape.
        if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
        {
            // JWT expired mid-session. Surface a clear "re-login" message instead of a generic
            // failure so admins / authors know they need to sign in again.
            _logger.LogWarning(
                "ReadAsync<{ResponseType}>: got 401 Unauthorized — treating as expired session ({FallbackMessage})",
                typeof(TResponse).Name, fallbackMessage);
            // The fixed message replaces the caller's fallbackMessage, which for a 401 appears
            // only in the log.
            return new TResponse
            {
                ResponseCode = "04",
                ResponseMessage = "Your session has expired — please sign in again"
            };
        }

        // Read as a string once and reused for both the log preview and the parse.
        var raw = await httpResponse.Content.ReadAsStringAsync();

        // On a non-success status, log the body length and a preview of the raw server response
        // so a failure can be traced to the server output, the wire shape or the deserialize.
        if (!httpResponse.IsSuccessStatusCode)
        {
            // The preview is capped at 500 characters: a 1,200-character error page logs its first
            // 500, a 40-character body logs whole, and an empty one logs "(empty)".
            _logger.LogWarning(
                "ReadAsync<{ResponseType}>: non-success HTTP {StatusCode} ({ReasonPhrase}), BodyLength={BodyLength}, BodyPreview={BodyPreview}, Fallback={FallbackMessage}",
                typeof(TResponse).Name,
                (int)httpResponse.StatusCode,
                httpResponse.ReasonPhrase,
                raw?.Length ?? 0,
                raw != null && raw.Length > 0 ? raw[..Math.Min(raw.Length, 500)] : "(empty)",
                fallbackMessage);
        }

        // An empty or whitespace body skips parsing and goes straight to the "01" fallback.
        if (!string.IsNullOrWhiteSpace(raw))
        {
            try
            {
                // Parsing is tried even for non-success statuses, so a 4xx or 5xx whose body fits
                // TResponse returns the server's own code and message.
                var parsed = JsonSerializer.Deserialize<TResponse>(raw, _jsonOptions);
                // A body that is the JSON literal null deserializes to null and falls through to
                // the fallback.
                if (parsed != null) return parsed;
            }
            catch (JsonException ex)
            {
                // Only JsonException is caught here; valid JSON of a different shape may still
                // parse into an object with unset fields rather than land in this branch.
                _logger.LogWarning(ex,
                    "ReadAsync<{ResponseType}>: response body was not valid JSON for this type. HTTP {StatusCode}, BodyLength={BodyLength}, BodyPreview={BodyPreview}",
                    typeof(TResponse).Name,
                    (int)httpResponse.StatusCode,
                    raw.Length,
                    raw[..Math.Min(raw.Length, 500)]);
            }
        }

        // Fallback for an empty body, a null parse or invalid JSON: code "01" with the caller's
        // fallbackMessage, such as "Could not load genres".
        return new TResponse
        {
            ResponseCode = "01",
            ResponseMessage = fallbackMessage
        };
    }
}

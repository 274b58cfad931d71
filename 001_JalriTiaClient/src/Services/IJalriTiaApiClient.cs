using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.AccountabilityDtos;
using JalriTia.Domain.Dtos.AssistedPublishingDtos;
using JalriTia.Domain.Dtos.AuditDtos;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.EarningsDtos;
using JalriTia.Domain.Dtos.KycDtos;
using JalriTia.Domain.Dtos.LedgerDtos;
using JalriTia.Domain.Dtos.MarketplaceDtos;
using JalriTia.Domain.Dtos.PartnerDtos;
using JalriTia.Domain.Dtos.PayoutDtos;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.Dtos.PlatformSettingsDtos;
using JalriTia.Domain.Dtos.CartDtos;
using JalriTia.Domain.Dtos.SubscriptionDtos;
using JalriTia.Domain.Dtos.SupportDtos;
using JalriTia.Domain.Dtos.TermsDtos;
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Dtos.WishlistDtos;

namespace JalriTia.Client.Services;

/// <summary>
/// Strongly-typed wrapper around the backend API.
/// </summary>
public interface IJalriTiaApiClient
{
    Task<RegisterResponseDto> RegisterAsync(RegisterViewModel input);
    Task<LoginResponseDto> LoginAsync(LoginViewModel input);
    Task<LoginResponseDto> LoginUsing3rdPartyAsync(AdB2CLoginClientPayload input, string b2cAccessToken);

    Task<GetChapterContentResponseDto> GetChapterContentAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// Fetches a single manga page image. Returns the bytes only when the server
    /// gave us image/* — JSON error bodies come through as <see cref="ComicPageResult"/>
    /// with Image == null so callers can surface the failure (entitlement /
    /// transient parse) without a barfy MIME detection round-trip.
    /// </summary>
    Task<ComicPageResult> GetComicPageImageAsync(
        long chapterId, int pageIndex, string accessToken);

    /// <summary>
    /// Fetches the image bytes for a chapter illustration visible via the chapter's
    /// content response. Returns <c>null</c> when the response wasn't <c>image/*</c>
    /// (404 for drift, 403 for entitlement, network failure) so the UI can keep the
    /// slot hidden without surfacing an error.
    /// </summary>
    Task<ChapterIllustrationImageClientResult?> GetChapterIllustrationImageAsync(
        long illustrationId, string accessToken);

    Task<ListCommentsResponseDto> ListCommentsAsync(
        long chapterId, int? paragraphIndex, string accessToken);

    Task<PostCommentResponseDto> PostCommentAsync(
        PostCommentViewModel input, string accessToken);

    Task<GetCommentCountsResponseDto> GetCommentCountsAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// Upserts the caller's text-rating for one title. Returns the caller's saved review
    /// alongside the refreshed aggregate so the caller can update its UI without an
    /// additional round trip.
    /// </summary>
    Task<SubmitTitleReviewResponseDto> SubmitTitleReviewAsync(
        SubmitTitleReviewViewModel input, string accessToken);

    Task<GetMyTitleReviewResponseDto> GetMyTitleReviewAsync(
        long titleId, string accessToken);

    /// <summary>Removes the caller's review for the given title — idempotent on the backend.</summary>
    Task<DeleteTitleReviewResponseDto> DeleteTitleReviewAsync(
        long titleId, string accessToken);

    /// <summary>List text-ratings + reviews for a title that can be rendered to <paramref name="accessToken"/>'s user.</summary>
    Task<ListTitleReviewsResponseDto> ListTitleReviewsAsync(
        long titleId, int page, int pageSize, string? accessToken = null);

    Task<ToggleCommentLikeResponseDto> ToggleCommentLikeAsync(
        long commentId, string accessToken);

    Task<DeleteCommentResponseDto> DeleteCommentAsync(
        long commentId, string accessToken);

    Task<ListNotificationsResponseDto> ListNotificationsAsync(string accessToken);
    Task<GetUnreadNotificationCountResponseDto> GetUnreadNotificationCountAsync(string accessToken);
    Task<MarkNotificationReadResponseDto> MarkNotificationReadAsync(
        long notificationId, string accessToken);
    Task<MarkAllNotificationsReadResponseDto> MarkAllNotificationsReadAsync(string accessToken);

    Task<UploadChapterAudioResponseDto> UploadChapterAudioAsync(
        long chapterId,
        byte[] audioBytes,
        string fileName,
        string mimeType,
        string accessToken);

    Task<UploadComicPageResponseDto> UploadComicPageAsync(
        long chapterId,
        int pageIndex,
        byte[] imageBytes,
        string fileName,
        string mimeType,
        string accessToken);

    /// <summary>
    /// Uploads a chapter-level illustration image at the author-chosen
    /// <paramref name="orderIndex"/> (0..99). Re-uploading at an index already used by an
    /// illustration on the same chapter transactionally soft-deletes the prior one.
    /// </summary>
    Task<UploadChapterIllustrationResponseDto> UploadChapterIllustrationAsync(
        long chapterId,
        int orderIndex,
        byte[] imageBytes,
        string fileName,
        string mimeType,
        string accessToken);

    Task<DeleteChapterIllustrationResponseDto> DeleteChapterIllustrationAsync(
        long illustrationId,
        string accessToken);

    Task<GetMyPriceCeilingStatusResponseDto> GetMyPriceCeilingStatusAsync(string accessToken);

    /// <summary>Lists titles preloaded with KDP/IngramSpark ISBNs available for self-claim.</summary>
    Task<ListClaimableTitlesResponseDto> ListClaimableTitlesAsync(string accessToken);

    Task<RequestTitleClaimResponseDto> RequestTitleClaimAsync(
        long titleId, string accessToken);

    Task<GenerateReferencePopupsResponseDto> GenerateReferencePopupsAsync(
        long chapterId, string accessToken);

    Task<ListReferencePopupsResponseDto> ListReferencePopupsAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// CRUD surface for manual reference popups.
    /// Distinct route from the AI-generated `/reference-popups` so the UI
    /// can list + author + edit + delete manual rows independently.
    /// </summary>
    Task<CreateAuthorNoteResponseDto> CreateAuthorNoteAsync(
        CreateAuthorNoteViewModel input, string accessToken);

    Task<UpdateAuthorNoteResponseDto> UpdateAuthorNoteAsync(
        UpdateAuthorNoteViewModel input, string accessToken);

    Task<DeleteAuthorNoteResponseDto> DeleteAuthorNoteAsync(
        DeleteAuthorNoteViewModel input, string accessToken);

    Task<GetChapterReferencePopupsResponseDto> GetChapterReferencePopupsAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// READER + OWNER. Loads the caller's library's
    /// standalone editions.
    /// </summary>
    Task<ListMyStandaloneEditionsResponseDto> ListMyStandaloneEditionsAsync(
        string accessToken);

    Task<GetBookSetMembersResponseDto> GetBookSetMembersAsync(
        long editionId, string accessToken);

    Task<SetBookSetMembersResponseDto> SetBookSetMembersAsync(
        SetBookSetMembersViewModel input, string accessToken);

    /// <summary>
    /// Builds the URL that streams a chapter's audio with the access token embedded
    /// (Android's MediaPlayer doesn't honor per-request headers, so the JWT travels
    /// as a query string the server resolves via existing fallback).
    /// Clients should refresh the access token before calling; the URL builder doesn't
    /// attempt to detect expiry.
    /// </summary>
    string GetChapterAudioStreamUrl(long chapterId, string accessToken);

    Task<RegisterDevicePublicKeyResponseDto> RegisterDevicePublicKeyAsync(
        string publicKeyBase64, string accessToken);

    Task<IssueOfflinePackageResponseDto> IssueOfflinePackageAsync(
        long chapterId, string accessToken);

    Task<RenewOfflinePackageResponseDto> RenewOfflinePackageAsync(
        long chapterId, string accessToken);

    Task<GetDownloadableChaptersResponseDto> GetDownloadableChaptersAsync(
        long editionId, string accessToken);

    Task<UnlockWithCoinsResponseDto> UnlockWithCoinsAsync(
        UnlockWithCoinsViewModel input, string accessToken);

    Task<BulkUnlockWithCoinsResponseDto> BulkUnlockWithCoinsAsync(
        BulkUnlockWithCoinsViewModel input, string accessToken);
    Task<RequestGiftOtpResponseDto> RequestGiftOtpAsync(string accessToken);

    Task<SendGiftResponseDto> SendGiftAsync(SendGiftViewModel input, string accessToken);

    Task<ClaimGiftResponseDto> ClaimGiftAsync(ClaimGiftViewModel input, string accessToken);

    /// <summary>
    /// Recipient-side preview for a gift invite deep link. Renders the gifter's display name +
    /// amount before the recipient signs in to claim. Anonymous — the claimToken alone
    /// authorises the lookup; the rest is non-sensitive.
    /// </summary>
    Task<GetGiftInvitePreviewResponseDto> GetGiftInvitePreviewAsync(
        string claimToken);

    Task<ForgotPasswordResponseDto> ForgotPasswordAsync(ForgotPasswordViewModel input);

    Task<ResetPasswordResponseDto> ResetPasswordAsync(ResetPasswordViewModel input);

    Task<GetBasicUserInfoResponseDto> GetBasicUserInfoAsync(string accessToken);

    Task<RefreshResponseDto> RefreshAsync(RefreshViewModel input);

    /// <summary>
    /// Account-wide sign-out (revoke all of the caller's refresh tokens). Returns the
    /// number of sessions that were revoked — 0 means the caller was already signed
    /// out everywhere, which is fine and the UI surfaces it as a no-op notice.
    /// </summary>
    Task<LogoutResponseDto> LogoutEverywhereAsync(string accessToken);

    /// <summary>
    /// Single-session sign-out — revokes the caller's active refresh token only.
    /// Returns the number of rows touched (0 or 1); the endpoint is idempotent.
    /// </summary>
    Task<LogoutResponseDto> LogoutCurrentSessionAsync(string accessToken);

    Task<GetMyProfileResponseDto> GetMyProfileAsync(string accessToken);

    Task<UpdateProfileResponseDto> UpdateProfileAsync(
        UpdateProfileViewModel input, string accessToken);

    Task<UploadAvatarResponseDto> UploadAvatarAsync(
        byte[] imageBytes, string fileName, string mimeType, string accessToken);

    Task<BecomeAuthorResponseDto> BecomeAuthorAsync(string accessToken);

    Task<ListGenresResponseDto> ListGenresAsync(string? accessToken = null);

    Task<ListTitlesResponseDto> ListTitlesAsync(
        int page,
        int pageSize,
        long? genreId,
        string? searchText = null,
        string? sortBy = null,
        long? authorUserId = null,
        long? publisherId = null,
        string? accessToken = null);

    Task<GetTitleDetailsResponseDto> GetTitleDetailsAsync(
        string slug, string? accessToken = null);

    Task<GetAuthorProfileResponseDto> GetAuthorProfileAsync(
        string username, string? accessToken = null);

    Task<ListAuthorsResponseDto> ListAuthorsAsync(
        int page, int pageSize, string? searchText = null, string? accessToken = null);

    Task<GetPublisherProfileResponseDto> GetPublisherProfileAsync(
        long publisherId, string? accessToken = null);

    Task<ListPublishersResponseDto> ListPublishersAsync(
        int page, int pageSize, string? searchText = null, string? accessToken = null);

    Task<GetMyEntitlementsResponseDto> GetMyEntitlementsAsync(string accessToken);

    Task<UpdateReadingProgressResponseDto> UpdateReadingProgressAsync(
        UpdateReadingProgressViewModel input, string accessToken);

    Task<GetMyReadingProgressResponseDto> GetMyReadingProgressAsync(string accessToken);

    Task<GetDiscoveryTitlesResponseDto> GetDiscoveryTitlesAsync(
        string metric, int windowDays, int take, string? accessToken = null);

    Task<GetDiscoveryAuthorsResponseDto> GetDiscoveryAuthorsAsync(
        string metric, int windowDays, int take, string? accessToken = null);

    Task<GetGrowingGenresResponseDto> GetGrowingGenresAsync(
        int take, string? accessToken = null);

    Task<ReportSecurityIncidentResponseDto> ReportSecurityIncidentAsync(
        ReportSecurityIncidentViewModel input, string accessToken);

    Task<GetMyBalanceResponseDto> GetMyBalanceAsync(string accessToken);

    Task<ListMyTransactionsResponseDto> ListMyTransactionsAsync(
        int page, int pageSize, string accessToken);

    Task<InitiateCoinPurchaseResponseDto> InitiateCoinPurchaseAsync(
        InitiateCoinPurchaseViewModel input, string accessToken);

    /// <summary>
    /// Completes a Google Play / Apple App Store coin pack purchase: verifies the OS receipt
    /// server-side and credits the buyer's wallet. Mirrors the Flutterwave flow's shape
    /// but skips a webhook round-trip because the store receipt is verifiable in-line.
    /// </summary>
    Task<VerifyStoreCoinPurchaseResponseDto> VerifyStoreCoinPurchaseAsync(
        VerifyStoreCoinPurchaseViewModel input, string accessToken);

    Task<InitiateBookPurchaseResponseDto> InitiateBookPurchaseAsync(
        InitiateBookPurchaseViewModel input, string accessToken);

    Task<InitiateReaderSubscriptionResponseDto> InitiateReaderSubscriptionAsync(
        InitiateReaderSubscriptionViewModel input, string accessToken);

    Task<GetMySubscriptionStatusResponseDto> GetMySubscriptionStatusAsync(string accessToken);
    Task<PurchaseCoinSubscriptionResponseDto> PurchaseCoinSubscriptionAsync(
        PurchaseCoinSubscriptionViewModel input, string accessToken);

    /// <summary>
    /// Verifies an Apple App Store or Google Play receipt and upgrades the caller's
    /// Reader Subscription tier on success. See <see cref="VerifyStorePurchaseViewModel.Platform"/>
    /// for the discriminator.
    /// </summary>
    Task<VerifyStorePurchaseResponseDto> VerifyStorePurchaseAsync(
        VerifyStorePurchaseViewModel input, string accessToken);

    /// <summary>
    /// Mints a short-lived Microsoft Store service ticket so the client can activate a
    /// Partner Center direct-IAP reader subscription via
    /// <c>CurrentApp.RequestUserPurchaseAsync</c>. Mirrors the Apple / Google activation
    /// path: the client activates, then calls <see cref="VerifyStorePurchaseAsync"/>
    /// with <c>Platform="Microsoft"</c> + the <c>ProductId</c> echoed from activation,
    /// and the backend records the purchase against pre-populated catalog rows.
    /// </summary>
    Task<GetMicrosoftServiceTicketResponseDto> GetMicrosoftServiceTicketAsync(
        string accessToken);

    Task<GetReaderSubscriptionPricingResponseDto> GetReaderSubscriptionPricingAsync(
        string accessToken);

    Task<GetAiSubscriptionPricingResponseDto> GetAiSubscriptionPricingAsync(
        string accessToken);

    Task<GetBusinessSubscriptionStatusResponseDto> GetBusinessSubscriptionStatusAsync(
        string businessType, long businessId, string accessToken);

    Task<SetTitleSponsoredResponseDto> SetTitleSponsoredAsync(
        SetTitleSponsoredViewModel input, string accessToken);
    Task<RequestDeepScanResponseDto> RequestDeepScanAsync(
        ChapterByIdViewModel input, string accessToken);

    /// <summary>
    /// Most-recent-first list of deep-scan attempts on a chapter. Author / editor / admin
    /// only — readers who aren't the owning author get an empty list (deep-scan history is
    /// internal review tooling, not a reader-facing surface).
    /// </summary>
    Task<ListDeepScanHistoryResponseDto> ListDeepScanHistoryAsync(
        long chapterId, string accessToken);

    Task<GetPublisherAnalyticsResponseDto> GetPublisherAnalyticsAsync(
        long publisherId, string accessToken);

    Task<GetPressAnalyticsResponseDto> GetPressAnalyticsAsync(
        long pressId, string accessToken);

    Task<GetTransportAnalyticsResponseDto> GetTransportAnalyticsAsync(
        long transporterId, string accessToken);
    Task<InitiateCartCheckoutResponseDto> InitiateCartCheckoutAsync(
        InitiateCartCheckoutViewModel input, string accessToken);

    Task<GetPaymentStatusResponseDto> GetPaymentStatusAsync(
        string txRef, string accessToken);

    /// <summary>
    /// Adds an edition to the buyer's cart. Backend rejects if already active or if the
    /// edition lives on a non-ThirdPlatform publisher with no eBook format (all-physical
    /// editions can't ride the credit cart currency).
    /// </summary>
    Task<AddToCartResponseDto> AddToCartAsync(
        AddToCartViewModel input, string accessToken);

    /// <summary>
    /// Removes an edition from the buyer's cart. Idempotent: a 200 response is returned
    /// even if the edition was already absent (WasRemoved=false in that case).
    /// </summary>
    Task<RemoveFromCartResponseDto> RemoveFromCartAsync(
        RemoveFromCartViewModel input, string accessToken);

    /// <summary>
    /// Lists the buyer's currently-active cart, oldest-added first so the checkout UI can
    /// keep a stable ordering between page reloads.
    /// </summary>
    Task<GetMyCartResponseDto> GetMyCartAsync(string accessToken);

    /// <summary>
    /// Adds an edition to the buyer's wishlist. Backend rejects if already wishlisted (409)
    /// or if the edition is owned via a non-Withdrawn entitlement (400 — distinct from
    /// cart, where a physical derivative still belongs there; an owned work doesn't need
    /// to be remembered).
    /// </summary>
    Task<AddToWishlistResponseDto> AddToWishlistAsync(
        AddToWishlistViewModel input, string accessToken);

    /// <summary>
    /// Removes an edition from the buyer's wishlist. Idempotent — see
    /// <see cref="RemoveFromWishlistResponseDto.WasRemoved"/> for the no-op indication.
    /// </summary>
    Task<RemoveFromWishlistResponseDto> RemoveFromWishlistAsync(
        RemoveFromWishlistViewModel input, string accessToken);

    /// <summary>
    /// Lists the buyer's wishlist (newest-first). Each row carries the
    /// <see cref="WishlistItemDto.Status"/> discriminator the UI uses to grey out items
    /// the user already owns — those rows are included rather than filtered so the UI
    /// can show and conditionally disable them.
    /// </summary>
    Task<GetMyWishlistResponseDto> GetMyWishlistAsync(string accessToken);

    Task<GetMyOrdersResponseDto> GetMyOrdersAsync(string accessToken);


    Task<GetMyAddressDisclosuresResponseDto> GetMyAddressDisclosuresAsync(
        long orderId, string accessToken);

    Task<SubmitReviewResponseDto> SubmitReviewAsync(
        SubmitReviewViewModel input, string accessToken);

    Task<SetContentLockResponseDto> SetContentLockAsync(
        SetContentLockViewModel input, string accessToken);

    Task<RemoveContentLockResponseDto> RemoveContentLockAsync(
        RemoveContentLockViewModel input, string accessToken);

    Task<VerifyContentLockResponseDto> VerifyContentLockAsync(
        VerifyContentLockViewModel input, string accessToken);

    Task<GetMyContentLocksResponseDto> GetMyContentLocksAsync(string accessToken);

    /// <summary>
    /// Begin KYC identity verification. Returns a short-lived token the client hands to
    /// the KYC provider's SDK to perform the actual selfie-on-document session.
    /// </summary>
    Task<StartKycVerificationResponseDto> StartKycVerificationAsync(string accessToken);

    /// <summary>
    /// Reports a completed provider session back to the backend, which then asks the
    /// provider for an authoritative result rather than trusting the client's report.
    /// </summary>
    Task<ConfirmKycVerificationResponseDto> ConfirmKycVerificationAsync(
        ConfirmKycVerificationViewModel input, string accessToken);

    Task<GetMyTitlesResponseDto> GetMyTitlesAsync(string accessToken);

    Task<GetMyEarningsResponseDto> GetMyEarningsAsync(string accessToken);

    Task<GetPlatformFinancialSummaryResponseDto> GetPlatformFinancialSummaryAsync(
        string accessToken);

    Task<GetPlatformLedgerSummaryResponseDto> GetPlatformLedgerSummaryAsync(
        string accessToken);

    Task<SetPlatformPayoutDestinationResponseDto> SetPlatformPayoutDestinationAsync(
        SetPlatformPayoutDestinationViewModel input, string accessToken);

    /// <summary>
    /// Admin-only ad-hoc sweep out of the platform wallet to an external account.
    /// The backend gates destinations against the
    /// <c>Platform:ApprovedWithdrawalDestinations</c> allowlist and stamps the
    /// withdrawn row with <c>CounterpartyPayoutDestinationId=NULL</c>.
    /// </summary>
    Task<AdminWithdrawFromPlatformResponseDto> AdminWithdrawFromPlatformAsync(
        AdminWithdrawFromPlatformViewModel input, string accessToken);

    /// <summary>
    /// Step 1 of the author payout-destination OTP flow. Triggers a
    /// 6-digit code be mailed to the caller's account email. The caller MUST
    /// echo that code on the subsequent <see cref="SetPayoutDestinationAsync"/>
    /// call. Per-user rate-limit: 3 sends per 10 minutes.
    /// </summary>
    Task<RequestSetPayoutDestinationOtpResponseDto> RequestSetPayoutDestinationOtpAsync(
        string accessToken);

    /// <summary>
    /// Step 2: register or update the caller's payout destination. Requires a
    /// previously-issued <paramref name="input"/>.OtpCode for the
    /// <c>SetPayoutDestination</c> purpose.
    /// </summary>
    Task<SetPayoutDestinationResponseDto> SetPayoutDestinationAsync(
        SetPayoutDestinationViewModel input, string accessToken);

    Task<RequestPayoutResponseDto> RequestPayoutAsync(
        RequestPayoutViewModel input, string accessToken);

    Task<GetMyPayoutHistoryResponseDto> GetMyPayoutHistoryAsync(
        string recipientType, long recipientId, string accessToken);

    Task<SetAuthorTrustedContactResponseDto> SetAuthorTrustedContactAsync(
        SetAuthorTrustedContactViewModel input, string accessToken);

    Task<GetAuthorTrustedContactResponseDto> GetAuthorTrustedContactAsync(
        string accessToken);

    Task<AdminTriggerPayoutResponseDto> AdminTriggerPayoutAsync(
        RequestPayoutViewModel input, string accessToken);

    Task<RunEligibleAutoPayoutsResponseDto> RunEligibleAutoPayoutsAsync(
        string accessToken);

    Task<AdminGetPayoutHistoryResponseDto> AdminGetPayoutHistoryAsync(
        string recipientType, long recipientId, string accessToken);

    Task<IssuePartnerCredentialResponseDto> IssuePartnerCredentialAsync(
        IssuePartnerCredentialViewModel input, string accessToken);

    Task<GetMyPartnerCredentialsResponseDto> GetMyPartnerCredentialsAsync(
        string partnerType, long partnerId, string accessToken);

    Task<RevokePartnerCredentialResponseDto> RevokePartnerCredentialAsync(
        RevokePartnerCredentialViewModel input, string accessToken);

    Task<RotatePartnerCredentialResponseDto> RotatePartnerCredentialAsync(
        RevokePartnerCredentialViewModel input, string accessToken);

    Task<RegisterPartnerWebhookResponseDto> RegisterPartnerWebhookAsync(
        RegisterPartnerWebhookViewModel input, string accessToken);

    Task<GetMyPartnerWebhooksResponseDto> GetMyPartnerWebhooksAsync(
        string partnerType, long partnerId, string accessToken);

    Task<RemovePartnerWebhookResponseDto> RemovePartnerWebhookAsync(
        RemovePartnerWebhookViewModel input, string accessToken);

    Task<GetAllPayoutsResponseDto> GetAllPayoutsAsync(string accessToken);

    Task<GetMyAuthorProfileResponseDto> GetMyAuthorProfileAsync(string accessToken);

    Task<SetAutoPublishResponseDto> SetAutoPublishAsync(
        SetAutoPublishViewModel input, string accessToken);

    /// <summary>
    /// Files a new support ticket. Attachments are passed as (bytes, fileName, mimeType)
    /// tuples — the caller is responsible for picking types accepted by the backend
    /// (image/jpeg|png|webp|gif or application/pdf), capping count at 8 and total size
    /// at ~22 MB. The backend re-validates.
    /// </summary>
    Task<CreateSupportTicketResponseDto> CreateSupportTicketAsync(
        string subject,
        string body,
        List<(byte[] Bytes, string FileName, string MimeType)> attachments,
        string accessToken);

    Task<GetMySupportTicketsResponseDto> GetMySupportTicketsAsync(string accessToken);

    Task<GetAllSupportTicketsResponseDto> GetAllSupportTicketsAsync(string accessToken);

    Task<UpdateSupportTicketStatusResponseDto> UpdateSupportTicketStatusAsync(
        UpdateSupportTicketStatusViewModel input, string accessToken);

    Task<GetTitleDetailForAuthorResponseDto> GetTitleDetailForAuthorAsync(
        long titleId, string accessToken);

    Task<CreateTitleResponseDto> CreateTitleAsync(
        CreateTitleViewModel input, string accessToken);

    Task<UpdateTitleResponseDto> UpdateTitleAsync(
        UpdateTitleViewModel input, string accessToken);

    Task<UploadTitleCoverResponseDto> UploadTitleCoverAsync(
        long titleId, byte[] imageBytes, string fileName, string mimeType, string accessToken);

    /// <summary>
    /// Uploads a cover image for a specific edition (eBook, physical, or audiobook). Distinct
    /// from <see cref="UploadTitleCoverAsync"/> which sets the title-level default cover.
    /// Replacing a cover starts a new 30-day grandfathering window on the prior image.
    /// </summary>
    Task<UploadEditionCoverResponseDto> UploadEditionCoverAsync(
        long editionId, byte[] imageBytes, string fileName, string mimeType, string accessToken);

    Task<PublishTitleResponseDto> PublishTitleAsync(
        PublishTitleViewModel input, string accessToken);

    Task<SetTitleCustomGenreResponseDto> SetTitleCustomGenreAsync(
        SetTitleCustomGenreViewModel input, string accessToken);

    Task<CreateEditionResponseDto> CreateEditionAsync(
        CreateEditionViewModel input, string accessToken);

    Task<UpdateEditionResponseDto> UpdateEditionAsync(
        UpdateEditionViewModel input, string accessToken);

    Task<PublishEditionResponseDto> PublishEditionAsync(
        PublishEditionViewModel input, string accessToken);

    Task<SetEditionHiddenResponseDto> SetEditionHiddenAsync(
        SetEditionHiddenViewModel input, string accessToken);

    Task<CreateChapterResponseDto> CreateChapterAsync(
        CreateChapterViewModel input, string accessToken);

    Task<UploadManuscriptResponseDto> UploadManuscriptAsync(
        long editionId,
        byte[] fileBytes,
        string fileName,
        string contentType,
        string accessToken);

    Task<UpdateChapterResponseDto> UpdateChapterAsync(
        UpdateChapterViewModel input, string accessToken);

    Task<PublishChapterResponseDto> PublishChapterAsync(
        PublishChapterViewModel input, string accessToken);

    Task<GetChapterDetailForAuthorResponseDto> GetChapterDetailForAuthorAsync(
        long chapterId, string accessToken);

    Task<CreatePhysicalEditionResponseDto> CreatePhysicalEditionAsync(
        CreatePhysicalEditionViewModel input,
        byte[] printReadyFileBytes,
        string printReadyFileName,
        string accessToken);

    Task<GetPhysicalEditionsResponseDto> GetPhysicalEditionsAsync(
        long editionId, string accessToken);

    /// <summary>
    /// Flips the caller's own eBook edition to free or back to paid. Title owner only —
    /// setting the edition Free auto-cascades every chapter to IsFree=true via the
    /// backend service. ThirdPlatform titles are rejected (those editions don't carry
    /// free-tier-eligible chapters at all).
    /// </summary>
    Task<SetEditionFreeResponseDto> SetEditionFreeAsync(
        long editionId, string accessToken);

    /// <summary>
    /// Creates a fresh eBook + audiobook pair (one Working edition each, chapter 1
    /// opened on each) on a title that has been marked <c>UseEditionsAsChapters</c>.
    /// The legacy eBook must be Published — the backend rejects graduation from
    /// drafts.
    /// </summary>
    Task<GraduateToStandaloneResponseDto> GraduateToStandaloneAsync(
        GraduateToStandaloneViewModel input,
        string accessToken);

    /// <summary>
    /// Toggles a single chapter's paywall-free exception without disturbing the parent
    /// edition's flag. Title owner only; rejects on ThirdPlatform titles where no chapter
    /// carries a free TOC entry.
    /// </summary>
    Task<SetChapterFreeResponseDto> SetChapterFreeAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// Whether <paramref name="editionId"/> needs a printed ISBN and what state the
    /// allocation has reached. Returns <c>NotRequired</c> for ThirdPlatform editions and
    /// any non-third edition the caller doesn't own, so a flat enum coming back here is
    /// the only authoritative per-edition answer the UI needs.
    /// </summary>
    Task<GetBookIdentificationResponseDto> GetBookIdentificationAsync(
        long editionId, string accessToken);

    /// <summary>
    /// AuthorSupplied path: the author already owns the ISBN and
    /// claims it up-front, skipping both the request fee and the pool wait. Backend
    /// format-validates ISBN-10 / ISBN-13 and rejects re-claims of an edition that
    /// already has one.
    /// </summary>
    Task<SupplyOwnIsbnResponseDto> SupplyOwnIsbnAsync(
        SupplyOwnIsbnViewModel input, string accessToken);

    /// <summary>Edition-wide identification view amended with per-format breakdown
    /// (Phase Format-A). Passing <paramref name="physicalEditionId"/> lets the routing
    /// screen prefill from the same call that loads the title header so it doesn't need
    /// a follow-up request.</summary>
    Task<GetBookIdentificationResponseDto> GetBookIdentificationAsync(
        long editionId, long? physicalEditionId, string accessToken);

    /// <summary>
    /// Initiates the Flutterwave inline payment for an ISBN request. Mirrors
    /// <see cref="InitiateCoinPurchaseAsync"/> — the response carries the <c>TxRef</c>
    /// of the pending payment.
    /// </summary>
    Task<InitiateIsbnRequestPaymentResponseDto> InitiateIsbnRequestPaymentAsync(
        InitiateIsbnRequestPaymentViewModel input, string accessToken);

    /// <summary>
    /// Idempotent admin upload of a batch of pre-purchased standalone ISBNs. Catalog
    /// preload. The backend skips entries whose ISBN
    /// is already in the pool (reported under AlreadyExistedCount + AlreadyExistingIsbns).
    /// </summary>
    Task<AddIsbnPoolEntriesResponseDto> AddIsbnPoolEntriesAsync(
        AddIsbnPoolEntriesViewModel input, string accessToken);

    /// <summary>Admin-only — live pool status counters.</summary>
    Task<GetIsbnPoolStatusResponseDto> GetIsbnPoolStatusAsync(string accessToken);
    Task<AdminListTitlesResponseDto> AdminListTitlesAsync(
        string? search, long? authorUserId, int page, int pageSize, string accessToken);

    Task<AdminGetTitleResponseDto> AdminGetTitleAsync(long titleId, string accessToken);
    Task<RunFulfillPendingIsbnAssignmentsResponseDto> RunFulfillPendingIsbnAssignmentsAsync(
        string accessToken);

    Task<AdminListIsbnRequestsResponseDto> AdminListIsbnRequestsAsync(
        string? filter, int page, int pageSize, string accessToken);

    Task<AssistedPublishingActionResponseDto> RecordAssistedPublishingCheckInAsync(
        RecordCheckInViewModel input, string accessToken);

    Task<AssistedPublishingActionResponseDto> AdminRevokeAssistedPublishingCheckInAsync(
        RevokeCheckInViewModel input, string accessToken);

    Task<AssistedPublishingActionResponseDto> RevokeMyAssistedPublishingCheckInAsync(
        RevokeCheckInViewModel input, string accessToken);

    Task<GetAssistedPublishingResponseDto> AdminGetAssistedPublishingAsync(
        long authorUserId, int page, string accessToken);

    Task<GetAssistedPublishingResponseDto> GetMyAssistedPublishingAsync(
        int page, string accessToken);

    Task<ListMyActiveCheckInsResponseDto> ListMyActiveAssistedPublishingCheckInsAsync(
        string accessToken);
    Task<AdminApplySubscriptionResponseDto> AdminApplySubscriptionAsync(
        AdminApplySubscriptionViewModel input,
        string accessToken);

    Task<AdminListSubscriptionGrantsResponseDto> AdminListSubscriptionGrantsAsync(
        long targetUserId, string accessToken);
    Task<IsbnRequestActionResponseDto> AdminGiveIsbnAsync(
        AdminGiveIsbnViewModel input, string accessToken);

    Task<IsbnRequestActionResponseDto> AdminWaiveIsbnRequestAsync(
        AdminWaiveIsbnRequestViewModel input, string accessToken);

    Task<IsbnRequestActionResponseDto> AdminMarkIsbnRequestSubmittedAsync(
        AdminMarkIsbnRequestSubmittedViewModel input, string accessToken);

    Task<IsbnRequestActionResponseDto> AdminFulfilIsbnRequestAsync(
        AdminFulfilIsbnRequestViewModel input, string accessToken);

    Task<IsbnRequestActionResponseDto> AdminRejectIsbnRequestAsync(
        AdminRejectIsbnRequestViewModel input, string accessToken);

    Task<IsbnRequestActionResponseDto> AdminMarkIsbnRequestRefundedAsync(
        AdminIsbnRequestByIdViewModel input, string accessToken);

    /// <summary>
    /// Publishes a new standalone version through the standalone-version cascade. The backend
    /// picks the matching cascade mode (commercial / MinorRevision / Reissue); the
    /// response carries cascade counts so the caller can show "propagated N comments +
    /// K wiki..." without a follow-up list call.
    /// </summary>
    Task<BumpStandaloneVersionResponseDto> BumpStandaloneVersionAsync(
        BumpStandaloneVersionViewModel input, string accessToken);

    Task<ListStandaloneVersionsResponseDto> ListStandaloneVersionsAsync(
        long editionId, string accessToken);

    Task<ListChapterVersionsResponseDto> ListChapterVersionsAsync(
        long chapterId, string accessToken);

    /// <summary>
    /// Author/editor/admin-only. Extracts structured wiki candidates
    /// (character / location / power / term) from the edition's chapter corpus using
    /// the configured OpenAI translation provider. Returns nothing-to-extract on
    /// failure rather than throwing — the row form still works for manual-entry
    /// fallback. Requires edition snapshot to be &gt;= v2.0.0 so the original pre-
    /// translation prose is read.
    /// </summary>
    Task<GenerateStoryWikiResponseDto> GenerateStoryWikiAsync(
        long editionId, string accessToken);

    Task<ListStoryWikiResponseDto> ListStoryWikiAsync(
        long editionId, string accessToken);

    Task<UpdateStoryWikiEntryResponseDto> UpdateStoryWikiEntryAsync(
        UpdateStoryWikiEntryViewModel input, string accessToken);

    Task<ListContinuityFlagsResponseDto> ListContinuityFlagsAsync(
        long editionId, string accessToken);

    Task<UpdateContinuityFlagStatusResponseDto> UpdateContinuityFlagStatusAsync(
        UpdateContinuityFlagStatusViewModel input, string accessToken);

    Task<ConfirmAuthorLinkResponseDto> ConfirmAuthorLinkAsync(
        long titleId, string accessToken);

    Task<RejectAuthorLinkResponseDto> RejectAuthorLinkAsync(
        long titleId, string accessToken);

    /// <summary>Idempotent upsert of one regional price on a publisher's title.</summary>
    Task<SetRegionPricingResponseDto> SetRegionPricingAsync(
        SetRegionPricingViewModel input, string accessToken);

    Task<ListRegionPricingResponseDto> ListRegionPricingAsync(
        long publisherId, string accessToken);

    /// <summary>Removes a single region-pricing row by id. Logs an AuditEvent for the change-events feed.</summary>
    Task<RemoveRegionPricingResponseDto> RemoveRegionPricingAsync(
        long id, string accessToken);

    /// <summary>Submits or re-opens a Press print-access request against a publisher.</summary>
    Task<SubmitPressAccessRequestResponseDto> SubmitPressAccessRequestAsync(
        SubmitPressAccessRequestViewModel input, string accessToken);

    /// <summary>Lists the caller's Press's own access requests against a publisher, newest first.</summary>
    Task<ListMyPressAccessRequestsResponseDto> ListMyPressAccessRequestsAsync(
        long publisherId, string accessToken);

    /// <summary>Lists the caller's Press's Approved (non-revoked) print-access grants against a publisher — backs the "already has access" UI.</summary>
    Task<GetActiveGrantsResponseDto> GetMyActivePressAccessGrantsAsync(
        long publisherId, string accessToken);

    /// <summary>Lists pending Press print-access requests across all publishers — for the publisher's approval UI.</summary>
    Task<ListPendingPressAccessRequestsResponseDto> ListPendingPressAccessRequestsAsync(
        string accessToken);

    /// <summary>Approves or rejects a pending Press print-access request and writes the corresponding PublisherPrintUser / PrintAccess row + audit entry.</summary>
    Task<ResolvePressAccessRequestResponseDto> ResolvePressAccessRequestAsync(
        ResolvePressAccessRequestViewModel input, string accessToken);

    /// <summary>Registers the caller as a Press business row. One press per user account (enforced by the unique index on PressEntity.UserId).</summary>
    Task<RegisterPressResponseDto> RegisterPressAsync(
        RegisterPressViewModel input, string accessToken);

    /// <summary>Registers the caller as a Publisher business row.</summary>
    Task<RegisterPublisherResponseDto> RegisterPublisherAsync(
        RegisterPublisherViewModel input, string accessToken);

    /// <summary>Registers the caller as a Transport business row.</summary>
    Task<RegisterTransportResponseDto> RegisterTransportAsync(
        RegisterTransportViewModel input, string accessToken);

    Task<GetMyBusinessesResponseDto> GetMyBusinessesAsync(string accessToken);

    /// <summary>
    /// Staff-only — returns every registered Publisher / Press / Transporter business; powers the
    /// admin book-identification console's account picker.
    /// </summary>
    Task<AdminListBusinessesResponseDto> AdminListBusinessesAsync(string accessToken);

    /// <summary>Owner-only — links another user account to a business.</summary>
    Task<AddBusinessOperatorResponseDto> AddBusinessOperatorAsync(
        AddBusinessOperatorViewModel input, string accessToken);

    /// <summary>Owner-only — unlinks an operator. Refuses if it would leave zero operators.</summary>
    Task<RemoveBusinessOperatorResponseDto> RemoveBusinessOperatorAsync(
        RemoveBusinessOperatorViewModel input, string accessToken);

    /// <summary>Reference list for the press-onboarding pickers. Anonymous.</summary>
    Task<GetPrintVocabResponseDto> GetPrintVocabAsync();

    Task<DeclareCapabilityResponseDto> DeclareCapabilityAsync(
        DeclareCapabilityViewModel input, string accessToken);

    Task<SetPricingResponseDto> SetPricingAsync(
        SetPricingViewModel input, string accessToken);

    Task<GetPressCapabilitiesResponseDto> GetPressCapabilitiesAsync(long pressId);

    Task<GetOrdersToFulfillResponseDto> GetOrdersToFulfillAsync(string accessToken);

    Task<ProposePrintMaterialResponseDto> ProposePrintMaterialAsync(
        ProposePrintMaterialViewModel input, string accessToken);

    Task<ProposePrintSizeResponseDto> ProposePrintSizeAsync(
        ProposePrintSizeViewModel input, string accessToken);

    Task<ProposePrintOptionResponseDto> ProposePrintOptionAsync(
        ProposePrintOptionViewModel input, string accessToken);

    Task<GetMyPrintVocabProposalsResponseDto> GetMyPrintVocabProposalsAsync(
        long pressId, string accessToken);

    Task<GetPendingPrintVocabProposalsResponseDto> GetPendingPrintVocabProposalsAsync(
        string accessToken);

    Task<ResolvePrintVocabProposalResponseDto> ResolvePrintVocabProposalAsync(
        ResolvePrintVocabProposalViewModel input, string accessToken);

    Task<GetOpenDisputesResponseDto> GetOpenDisputesAsync(string accessToken);

    /// <summary>Admin: closes a dispute by either reverting its order to Printed (with an optional vendor strike) or force-releasing the held escrow.</summary>
    Task<ResolveDisputeResponseDto> ResolveDisputeAsync(
        ResolveDisputeViewModel input, string accessToken);

    /// <summary>
    /// Admin/system tick for the escrow auto-release path. Walks every Printed order
    /// whose 30-day clock has elapsed and releases held escrow (skipping any with an
    /// open dispute).
    /// </summary>
    Task<RunEscrowAutoReleaseResponseDto> RunEscrowAutoReleaseAsync(
        string accessToken);

    Task<MarkDeliveredResponseDto> MarkDeliveredAsync(
        long orderId, string accessToken);

    Task<AcceptPrintJobResponseDto> AcceptPrintJobAsync(
        long orderId, string accessToken);

    Task<RejectPrintJobResponseDto> RejectPrintJobAsync(
        long orderId, string reason, string accessToken);

    Task<UpdatePrintJobStatusResponseDto> UpdatePrintJobStatusAsync(
        long orderId, string status, string accessToken);

    Task<UploadPrintEvidenceResponseDto> UploadPrintEvidenceAsync(
        long orderId,
        string evidenceType,
        byte[] imageBytes,
        string fileName,
        string accessToken);

    /// <summary>Press-only: opens a new empty handover batch for the named transporter.</summary>
    Task<CreateHandoverBatchResponseDto> CreateHandoverBatchAsync(
        long pressId, long transporterId, string accessToken);

    /// <summary>Press-only: scans an order into an Open batch owned by the caller's press.</summary>
    Task<ScanOrderIntoBatchResponseDto> ScanOrderIntoBatchAsync(
        long handoverBatchId, long orderId, string accessToken);

    /// <summary>Press-only: lists this press's own batches. Pass pressId=0 to lazy-resolve from the caller's PressUser membership.</summary>
    Task<ListMyHandoverBatchesResponseDto> ListMyHandoverBatchesAsync(
        long pressId, string accessToken);

    /// <summary>Reviewer-only: list a press's reviews, newest-first.</summary>
    Task<ListReviewsForPressResponseDto> ListReviewsForPressAsync(
        long pressId, string accessToken);

    /// <summary>Reviewer-only: list a transporter's reviews, newest-first.</summary>
    Task<ListReviewsForTransportResponseDto> ListReviewsForTransportAsync(
        long transporterId, string accessToken);

    /// <summary>Idempotent upsert of one (from-region, to-region) delivery quote on a transporter.</summary>
    Task<SetTransportRegionPricingResponseDto> SetTransportRegionPricingAsync(
        SetTransportRegionPricingViewModel input, string accessToken);

    Task<ListTransportRegionPricingResponseDto> ListTransportRegionPricingAsync(
        long transporterId, string accessToken);

    /// <summary>Removes a single transport-region-pricing row by id. Logs an AuditEvent for the change-events feed.</summary>
    Task<RemoveTransportRegionPricingResponseDto> RemoveTransportRegionPricingAsync(
        long id, string accessToken);

    Task<ConfirmReceiptFromPressResponseDto> ConfirmReceiptFromPressAsync(
        long orderId, string accessToken);

    Task<UpdateDeliveryStatusResponseDto> UpdateDeliveryStatusAsync(
        long orderId, string status, string accessToken);

    Task<AssignRoleResponseDto> AssignRoleAsync(
        AssignRoleViewModel input, string accessToken);

    Task<RevokeRoleResponseDto> RevokeRoleAsync(
        RevokeRoleViewModel input, string accessToken);

    Task<GetUserRolesResponseDto> GetUserRolesAsync(
        long targetUserId, string accessToken);

    Task<GetStaffMembersResponseDto> GetStaffMembersAsync(string accessToken);

    Task<GetAuditLogsResponseDto> GetAuditLogsAsync(
        string? entityName,
        string? entityId,
        long? userId,
        int page,
        int pageSize,
        string accessToken);

    Task<AdminGrantCoinsResponseDto> AdminGrantCoinsAsync(
        AdminGrantCoinsViewModel input, string accessToken);

    Task<ExcludeTransactionResponseDto> ExcludeTransactionAsync(
        ExcludeTransactionViewModel input, string accessToken);

    Task<GetIntegrityFlagsResponseDto> GetIntegrityFlagsAsync(string accessToken);

    Task<AdminListUserTransactionsResponseDto> AdminListUserTransactionsAsync(
        long targetUserId, int page, int pageSize, string accessToken);

    Task<AdminListUsersResponseDto> AdminListUsersAsync(
        string? search, int page, int pageSize, string accessToken);

    Task<CreatePrintMaterialResponseDto> CreatePrintMaterialAsync(
        CreatePrintMaterialViewModel input, string accessToken);

    Task<CreatePrintSizeResponseDto> CreatePrintSizeAsync(
        CreatePrintSizeViewModel input, string accessToken);

    Task<UpdatePrintSizeResponseDto> UpdatePrintSizeAsync(
        UpdatePrintSizeViewModel input, string accessToken);

    Task<CreatePrintOptionResponseDto> CreatePrintOptionAsync(
        CreatePrintOptionViewModel input, string accessToken);

    Task<SetKybStatusResponseDto> SetKybStatusAsync(
        SetKybStatusViewModel input, string accessToken);

    /// <summary>
    /// Business-owner-initiated KYB. Creates a provider verification session for the
    /// caller (the owner) on the named business. Operators are rejected.
    /// </summary>
    Task<StartKybVerificationResponseDto> StartKybVerificationAsync(
        StartKybVerificationViewModel input, string accessToken);

    /// <summary>
    /// Business-owner-initiated confirmation after the provider session completes.
    /// Pulls the authoritative result from the provider and flips
    /// <c>KybStatus</c> accordingly.
    /// </summary>
    Task<ConfirmKybVerificationResponseDto> ConfirmKybVerificationAsync(
        ConfirmKybVerificationViewModel input, string accessToken);

    Task<SetPressProfileFlagsResponseDto> SetPressProfileFlagsAsync(
        SetPressProfileFlagsViewModel input, string accessToken);

    /// <summary>
    /// Staff-only Level 2 set. Owner and operators of press/publisher/transporter
    /// businesses route through <see cref="SetKybStatusAsync"/> instead.
    /// </summary>
    Task<SetUserKycStatusResponseDto> SetUserKycStatusAsync(
        SetUserKycStatusViewModel input, string accessToken);

    Task<DecodeContentWatermarkResponseDto> DecodeContentWatermarkAsync(
        string text, string accessToken);

    /// <summary>Staff-only — oldest-to-newest backlog of chapters awaiting moderation review. Empty when nothing is open.</summary>
    Task<ListFlaggedChaptersResponseDto> ListFlaggedChaptersAsync(string accessToken);

    /// <summary>Admin-only — flips a chapter's claim/approval flag true after manual review of an AI Deep Scan FAIL verdict.</summary>
    Task<ApproveChapterResponseDto> ApproveChapterAsync(long chapterId, string accessToken);

    Task<GetCurrentTermsResponseDto> GetCurrentTermsAsync(string docType);
    Task<PublishTermsVersionResponseDto> PublishTermsVersionAsync(
        PublishTermsVersionViewModel input, string accessToken);
    Task<AcceptTermsResponseDto> AcceptTermsAsync(
        AcceptTermsViewModel input, string accessToken);
    Task<GetPrivacyGateStatusResponseDto> GetPrivacyGateStatusAsync(string accessToken);
    Task<GetSettingsResponseDto> GetPlatformSettingsAsync(string accessToken);
    Task<UpdateSettingResponseDto> UpdatePlatformSettingAsync(
        UpdateSettingViewModel input, string accessToken);

    /// <summary>
    /// Soft-deletes the caller's own account. Rejects admin and B2B-owner callers so they
    /// can't immolate a platform or business account through the self-service path;
    /// cancels any active subscriptions and revokes all refresh tokens. Identity row is
    /// retained for the no-double-issue invariant + counterparty lineage.
    /// </summary>
    Task<DeleteAccountResponseDto> DeleteAccountAsync(
        UserByIdViewModel input, string accessToken);

    /// <summary>
    /// Step 2 of the three-step account-delete flow.
    /// Charges 1^* and soft-deletes the caller's account after the OTP sent by step 1
    /// has been validated. For Levels 1-3 the caller has already received a refund via
    /// the charge → refund round-trip of step 1 — they walk away with net-zero credit.
    /// </summary>
    Task<ConfirmDeleteAccountResponseDto> ConfirmDeleteAccountAsync(
        ConfirmDeleteAccountViewModel input, string accessToken);
}

/*
 * Every WalletService method follows the same path. It gets an access token from the auth session,
 * and a null token returns that method's failure value without calling the API. Otherwise it calls
 * the API client, where response code "00" with a non-null payload counts as success and is mapped
 * to a small result. Any other reply passes the server's ResponseMessage on, or gives null where
 * the method returns no message. Thrown exceptions are logged through Serilog and turned into a
 * fixed connection message or null. The Iap* classes are plain data carriers, and CheckoutResult
 * is the only one this service produces.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.LedgerDtos;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Client.Purchases;

/// <summary>
/// Price is held only as display text in FormattedPrice, so the client has no number to do price
/// math on.
/// </summary>
public class IapProductInfo
{
    public string ProductId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string FormattedPrice { get; set; } = string.Empty;

    /// <summary>Coins this specific pack grants.</summary>
    public int Coins { get; set; }
}

/// <summary>
/// The nullable TransactionId and Receipt let a failed outcome leave them unset, with ErrorMessage
/// explaining the failure.
/// </summary>
public class IapPurchaseOutcome
{
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public string? TransactionId { get; set; }
    public string? Receipt { get; set; }
}

/// <summary>One purchasable Reader Pro subscription offer (a base plan -- e.g.
/// monthly or annual -- on the subscription product), with the store's own
/// localized price for it.</summary>
public class IapSubscriptionOfferInfo
{
    /// <summary>The subscription product ID this offer belongs to.</summary>
    public string ProductId { get; set; } = string.Empty;

    /// <summary>The base-plan ID within that product (e.g. "monthly", "yearly").</summary>
    public string BasePlanId { get; set; } = string.Empty;

    /// <summary>The store's purchase-flow offer token for this (product, base plan).</summary>
    public string OfferToken { get; set; } = string.Empty;

    public string FormattedPrice { get; set; } = string.Empty;
}

/// <summary>One restored IAP purchase handed back by the platform store.</summary>
public class IapRestoredPurchase
{
    /// <summary>
    /// Together with IsSubscription, this tells restored coin packs apart from subscription
    /// purchases.
    /// </summary>
    public string ProductId { get; set; } = string.Empty;

    /// <summary>True for a Reader Pro subscription product; false for a
    /// coin-pack consumable.</summary>
    public bool IsSubscription { get; set; }

    /// <summary>The platform's own receipt/purchase token, handed to the API
    /// for server-side verification.</summary>
    public string? Receipt { get; set; }
}

/// <summary>
/// Both Initiate* methods return this type. On failure only ErrorMessage is set. On success
/// CheckoutUrl is null rather than empty when the server sends none, and AlreadyGranted is set only
/// by the book checkout.
/// </summary>
public class CheckoutResult
{
    public bool Success { get; set; }
    public bool AlreadyGranted { get; set; }
    public string? CheckoutUrl { get; set; }
    public string? TxRef { get; set; }
    public string? ErrorMessage { get; set; }
}

/// <summary>
/// Wallet/payment operations: coin balance, coin and book checkout,
/// store coin-purchase verification, chapter unlocks with coins,
/// transaction history.
/// All money math lives server-side — this service never computes
/// prices or grants — it only transports state between the API and the UI.
/// </summary>
public class WalletService : IWalletService
{
    /// <summary>
    /// The two injected services are the only state and are never reassigned, so calls share
    /// nothing else.
    /// </summary>
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;

    public WalletService(IJalriTiaApiClient api, IAuthSessionService authSession)
    {
        _api = api;
        _authSession = authSession;
    }

    /// <summary>Current coin balance, or null if not signed in / call failed.</summary>
    public async Task<int?> GetBalanceAsync()
    {
        // A null token means there is no usable session, so no request is sent.
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null) return null;
        try
        {
            var response = await _api.GetMyBalanceAsync(accessToken);
            // A non-"00" code and a "00" reply with no payload both give null, so the caller
            // cannot tell a failed call from being signed out.
            return response.ResponseCode == "00"
                ? response.Response?.Balance
                : null;
        }
        catch (Exception ex)
        {
            // The exception is swallowed after logging, so a network failure looks the same to the
            // caller as a rejected request.
            Serilog.Log.Error(ex, "WalletService.GetBalanceAsync failed");
            return null;
        }
    }

    /// <summary>
    /// This starts a checkout for one edition in the given currency. Both values are passed through
    /// untouched, and the server decides the amount.
    /// </summary>
    public async Task<CheckoutResult> InitiateBookPurchaseAsync(long editionId, string currency)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
            return new CheckoutResult { Success = false, ErrorMessage = "Please sign in again." };
        try
        {
            var response = await _api.InitiateBookPurchaseAsync(new InitiateBookPurchaseViewModel
            {
                EditionId = editionId,
                Currency = currency
            }, accessToken);
            // A success code with a null payload is still a failure. ErrorMessage then carries the
            // server's ResponseMessage, which may itself be null.
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return new CheckoutResult { Success = false, ErrorMessage = response.ResponseMessage };

            var r = response.Response;
            // An empty CheckoutUrl is normalised to null, so callers need only one null check. For
            // example, r.CheckoutUrl "" gives CheckoutUrl null while Success stays true.
            return new CheckoutResult
            {
                Success = true,
                AlreadyGranted = r.AlreadyGranted,
                CheckoutUrl = string.IsNullOrEmpty(r.CheckoutUrl) ? null : r.CheckoutUrl,
                TxRef = r.TxRef
            };
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.InitiateBookPurchaseAsync failed");
            // Unlike a non-"00" reply, a thrown exception gets this fixed text instead of a server
            // message.
            return new CheckoutResult { Success = false, ErrorMessage = "Could not start checkout. Check your connection." };
        }
    }

    /// <summary>
    /// This follows the same flow as the book checkout, but AlreadyGranted is never assigned here
    /// and stays false.
    /// </summary>
    public async Task<CheckoutResult> InitiateCoinPurchaseAsync(int coins, string currency)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
            return new CheckoutResult { Success = false, ErrorMessage = "Please sign in again." };
        try
        {
            var response = await _api.InitiateCoinPurchaseAsync(new InitiateCoinPurchaseViewModel
            {
                Coins = coins,
                Currency = currency
            }, accessToken);
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return new CheckoutResult { Success = false, ErrorMessage = response.ResponseMessage };

            var r = response.Response;
            return new CheckoutResult
            {
                Success = true,
                CheckoutUrl = string.IsNullOrEmpty(r.CheckoutUrl) ? null : r.CheckoutUrl,
                TxRef = r.TxRef
            };
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.InitiateCoinPurchaseAsync failed");
            return new CheckoutResult { Success = false, ErrorMessage = "Could not start checkout. Check your connection." };
        }
    }

    /// <summary>
    /// The store's product ID and purchase token go to the server for checking. The coin count
    /// comes only from the server's CoinsCredited and is 0 on every failure path.
    /// </summary>
    public async Task<(bool Success, int CoinsCredited, string? ErrorMessage)> VerifyStoreCoinPurchaseAsync(string productId, string purchaseToken)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
            return (false, 0, "Please sign in again.");
        try
        {
            var response = await _api.VerifyStoreCoinPurchaseAsync(new VerifyStoreCoinPurchaseViewModel
            {
                ProductId = productId,
                PurchaseToken = purchaseToken
            }, accessToken);
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return (false, 0, response.ResponseMessage);

            // ErrorMessage is null exactly when the verification succeeded.
            return (true, response.Response.CoinsCredited, null);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.VerifyStoreCoinPurchaseAsync failed");
            return (false, 0, "Could not reach JalriTia. Check your connection.");
        }
    }

    /// <summary>
    /// Looks up a payment by a transaction reference such as CheckoutResult.TxRef. The status
    /// string is returned as the API sends it, or null when signed out, on failure, or with no
    /// payload.
    /// </summary>
    public async Task<string?> GetPaymentStatusAsync(string txRef)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null) return null;
        try
        {
            var response = await _api.GetPaymentStatusAsync(txRef, accessToken);
            return response.ResponseCode == "00"
                ? response.Response?.Status
                : null;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.GetPaymentStatusAsync failed");
            return null;
        }
    }

    /// <summary>A page of the current user's wallet transactions, or null if
    /// the user isn't signed in or the API call failed.</summary>
    public async Task<(List<TransactionVm>? Items, bool HasMore)> ListTransactionsAsync(int page, int pageSize)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null) return (null, false);
        try
        {
            // page and pageSize are passed straight through without range checks, so their
            // meaning, such as the first page number, is set by the API.
            var response = await _api.ListMyTransactionsAsync(page, pageSize, accessToken);
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return (null, false);
            // Items are copied into a new List and HasMore mirrors HasNext. Every failure returns
            // (null, false), so an empty page (a non-null empty list) stays distinct from an
            // error.
            return (response.Response.Items.ToList(), response.Response.HasNext);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.ListTransactionsAsync failed");
            return (null, false);
        }
    }

    /// <summary>
    /// CoinsDebited takes the server's CoinsSpent. On any failure all numbers are 0, so NewBalance
    /// 0 there is not a real balance.
    /// </summary>
    public async Task<(bool Success, int CoinsDebited, int NewBalance, string? Message)> UnlockChapterWithCoinsAsync(long chapterId)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
            return (false, 0, 0, "Please sign in again.");
        try
        {
            var response = await _api.UnlockWithCoinsAsync(new UnlockWithCoinsViewModel
            {
                ChapterId = chapterId
            }, accessToken);
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return (false, 0, 0, response.ResponseMessage);

            return (true, response.Response.CoinsSpent, response.Response.NewBalance, null);
        }
        catch (Exception ex)
        {
            // The chapter ID is logged as a structured property, so failures can be found per
            // chapter.
            Serilog.Log.Error(ex, "WalletService.UnlockChapterWithCoinsAsync failed for chapter {ChapterId}", chapterId);
            return (false, 0, 0, "Could not reach JalriTia. Check your connection.");
        }
    }

    /// <summary>
    /// Bulk-unlocks chapters of an edition with coins in one call.
    /// </summary>
    public async Task<(bool Success, int ChaptersUnlocked, int CoinsDebited, int NewBalance, string? Message)> BulkUnlockChaptersWithCoinsAsync(
        long editionId,
        List<long>? chapterIds = null)
    {
        var accessToken = await _authSession.GetValidAccessTokenAsync();
        if (accessToken == null)
            return (false, 0, 0, 0, "Please sign in again.");
        try
        {
            // A null chapterIds is sent as null, and the server decides which chapters of the
            // edition that covers.
            var response = await _api.BulkUnlockWithCoinsAsync(new BulkUnlockWithCoinsViewModel
            {
                EditionId = editionId,
                ChapterIds = chapterIds
            }, accessToken);
            if (response.ResponseCode != "00" ||
                response.Response == null)
                return (false, 0, 0, 0, response.ResponseMessage);

            var r = response.Response;
            // The server's CoinsSpent becomes CoinsDebited. For example, a reply of 3 chapters, 30
            // coins spent and balance 70 becomes (true, 3, 30, 70, null).
            return (true, r.ChaptersUnlocked, r.CoinsSpent, r.NewBalance, null);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, "WalletService.BulkUnlockChaptersWithCoinsAsync failed for edition {EditionId}", editionId);
            // Failure returns zeros for every count, so callers should check Success before using
            // any number.
            return (false, 0, 0, 0, "Could not reach JalriTia. Check your connection.");
        }
    }
}

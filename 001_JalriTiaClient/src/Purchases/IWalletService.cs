using JalriTia.Domain.Dtos.LedgerDtos;

namespace JalriTia.Client.Purchases;

public interface IWalletService
{
    Task<int?> GetBalanceAsync();

    Task<CheckoutResult> InitiateBookPurchaseAsync(long editionId, string currency);

    Task<CheckoutResult> InitiateCoinPurchaseAsync(int coins, string currency);

    /// <summary>
    /// Verifies a native store coin purchase against the backend.
    /// Returns (Success, CoinsCredited, ErrorMessage).
    /// </summary>
    Task<(bool Success, int CoinsCredited, string? ErrorMessage)> VerifyStoreCoinPurchaseAsync(string productId, string purchaseToken);

    /// <summary>
    /// Unlocks a single chapter by spending the member's coin balance. Returns the coins
    /// spent, the remaining balance and an error message on failure.
    /// </summary>
    Task<(bool Success, int CoinsDebited, int NewBalance, string? Message)> UnlockChapterWithCoinsAsync(long chapterId);

    /// <summary>
    /// Bulk-unlocks the chapters of <paramref name="editionId"/>, or just
    /// <paramref name="chapterIds"/> when given. Returns the number unlocked, the coins spent,
    /// the remaining balance and an error message on failure.
    /// </summary>
    Task<(bool Success, int ChaptersUnlocked, int CoinsDebited, int NewBalance, string? Message)> BulkUnlockChaptersWithCoinsAsync(long editionId, List<long>? chapterIds = null);

    Task<string?> GetPaymentStatusAsync(string txRef);

    Task<(List<TransactionVm>? Items, bool HasMore)> ListTransactionsAsync(int page, int pageSize);
}

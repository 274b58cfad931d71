/*
 * Stands in for the backend's wallet history and coin-purchase endpoints:
 * - GET api/Ledger/ListMyTransactions?page&pageSize: the caller's ledger movements, newest first, paged;
 * - POST api/Payments/InitiateCoinPurchase {currency, coins}: a pending payment of the coins at ₦1 each
 *   on the checkout gateway stand-in (PaymentEndpoints.cs); completing it credits them as a CoinPurchase;
 * - POST api/Payments/VerifyStoreCoinPurchase {productId, purchaseToken}: a coin pack of the store
 *   catalogue whose receipt the app-store stand-in holds as paid and unused credits the pack's coins
 *   as a CoinPurchase.
 */
using JalriTia.Domain.Constants;
using JalriTia.Domain.Constants.Statics;
using JalriTia.Domain.Dtos.LedgerDtos;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Stubs;

/// <summary>
/// Handlers work on the shared in-memory StubStore under its Gate lock. The ledger list is ordered
/// by CreatedAt, then TxnId, both descending, before paging. For example, 45 movements with
/// pageSize 20 give TotalPages (45+19)/20 = 3, and page 3 holds the last 5 with HasNext false. A
/// store purchase adds its ledger row only when RedeemStoreReceipt gives no refusal.
/// </summary>
public class WalletEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        routes.MapGet("api/Ledger/ListMyTransactions", (Caller caller, StubStore store, int page = 1, int pageSize = 20) =>
        {
            if (page < 1 || pageSize is < 1 or > 100)
                return Reply.Fail("page starts at 1 and pageSize is 1 to 100");
            lock (store.Gate)
            {
                var mine = store.LedgerTxns.Where(t => t.UserId == caller.UserId).OrderByDescending(t => t.CreatedAt).ThenByDescending(t => t.TxnId).ToList();
                var totalPages = (mine.Count + pageSize - 1) / pageSize;
                return Reply.Ok(new PagedResult<TransactionVm>
                {
                    Items = mine.Skip((page - 1) * pageSize).Take(pageSize).Select(t => new TransactionVm
                    {
                        TxnId = t.TxnId, TxnType = t.TxnType, CoinAmount = t.CoinAmount, SourceRefs = t.SourceRefs, Description = t.Description, CreatedAt = t.CreatedAt,
                    }).ToList(),
                    Page = page, PageSize = pageSize, TotalCount = mine.Count, TotalPages = totalPages, HasNext = page < totalPages,
                });
            }
        });

        routes.MapPost("api/Payments/InitiateCoinPurchase", (InitiateCoinPurchaseViewModel body, Caller caller, HttpRequest request, StubStore store) =>
        {
            if (!SupportedCurrencies.All.Any(c => c.Code == body.Currency))
                return Reply.Fail($"The currency {body.Currency} is not supported");
            if (body.Coins < 1)
                return Reply.Fail("Enter how many coins you want to buy");
            var payment = new StubPayment
            {
                TxRef = $"JT-{Guid.NewGuid():N}", UserId = caller.UserId, Kind = PaymentKind.Coins, Coins = body.Coins,
                Description = $"{body.Coins:N0} JalriTia coins", Currency = body.Currency, Amount = body.Coins, CreatedAt = DateTime.UtcNow,
            };
            lock (store.Gate)
                store.Payments.Add(payment);
            return Reply.Ok(new InitiateCoinPurchaseResultVm { TxRef = payment.TxRef, CheckoutUrl = PaymentEndpoints.CheckoutUrl(request, payment) }, "Checkout opened");
        });

        routes.MapPost("api/Payments/VerifyStoreCoinPurchase", (VerifyStoreCoinPurchaseViewModel body, Caller caller, StubStore store) =>
        {
            if (!StoreProductCatalog.CoinPackProductIds.TryGetValue(body.ProductId, out var coins))
                return Reply.Fail($"{body.ProductId} is not a coin pack");
            lock (store.Gate)
            {
                if (store.RedeemStoreReceipt(caller.UserId, body.ProductId, null, body.PurchaseToken) is { } refusal)
                    return Reply.Fail(refusal);
                store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = store.NewId(), UserId = caller.UserId, TxnType = "CoinPurchase", CoinAmount = coins,
                    SourceRefs = $"store:{body.ProductId}", Description = $"Bought {coins} coins in the app store", CreatedAt = DateTime.UtcNow,
                });
            }
            return Reply.Ok(new VerifyStoreCoinPurchaseResultVm { CoinsCredited = coins });
        });
    }
}

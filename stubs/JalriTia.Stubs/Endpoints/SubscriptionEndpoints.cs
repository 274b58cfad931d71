/*
 * Stands in for the backend's subscription endpoints under api/Subscriptions:
 * - GET GetMyStatus: each tier active while its access runs past now, with its end;
 * - POST PurchaseCoinSubscription {tier}: Reader costs the monthly Reader price, BaseAi and HigherAi
 *   their AI price; refused when the balance is below it, else debited and the access extended;
 * - POST VerifyStorePurchase {store, subscriptionId, purchaseToken, basePlanId}: a receipt the app-store
 *   stand-in holds as paid and unused extends Reader access by the product's or base plan's period;
 * - GET GetReaderPricing, GET GetAiPricing: the configured coin prices (StubStore.SubscriptionPricing);
 * - POST api/Payments/InitiateReaderSubscription {currency, tier, plan}: a pending payment of the Reader
 *   plan's coin price in naira (₦1 a coin) on the checkout gateway stand-in (PaymentEndpoints.cs);
 *   completing it extends Reader access by the plan's days.
 */
using JalriTia.Domain.Constants;
using JalriTia.Domain.Constants.Statics;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.Dtos.SubscriptionDtos;

namespace JalriTia.Stubs;

/// <summary>
/// Takes prices from StubStore.SubscriptionPricing and grants time through store.ExtendAccess
/// inside store.Gate. A coin purchase extends access and only then adds its negative ledger entry,
/// so NewBalance is read after the debit. A store purchase extends access only when
/// RedeemStoreReceipt gives no refusal. The card checkout only queues a StubPayment and returns its
/// checkout URL, and the two pricing reads take no lock.
/// </summary>
public class SubscriptionEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var subscriptions = routes.MapGroup("api/Subscriptions");

        subscriptions.MapGet("GetMyStatus", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(new SubscriptionStatusVm
                {
                    ReaderActive = store.IsActive(caller.UserId, "Reader"),
                    ReaderAccessUntil = store.AccessUntil(caller.UserId, "Reader"),
                    BaseAiActive = store.IsActive(caller.UserId, "BaseAi"),
                    BaseAiAccessUntil = store.AccessUntil(caller.UserId, "BaseAi"),
                    HigherAiActive = store.IsActive(caller.UserId, "HigherAi"),
                    HigherAiAccessUntil = store.AccessUntil(caller.UserId, "HigherAi"),
                    CreatorProActive = store.IsActive(caller.UserId, "CreatorPro"),
                    CreatorProAccessUntil = store.AccessUntil(caller.UserId, "CreatorPro"),
                });
        });

        subscriptions.MapPost("PurchaseCoinSubscription", (PurchaseCoinSubscriptionViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var pricing = store.SubscriptionPricing;
                (int Price, int Days, string TxnType)? offer = body.Tier switch
                {
                    "Reader" => (pricing.ReaderMonthlyCoins, pricing.ReaderMonthlyDays, "ReaderSubscriptionPurchase"),
                    "BaseAi" => (pricing.BaseAiCoins, pricing.AiPeriodDays, "AiSubscriptionPurchase"),
                    "HigherAi" => (pricing.HigherAiCoins, pricing.AiPeriodDays, "AiSubscriptionPurchase"),
                    _ => null,
                };
                if (offer is not { } tier)
                    return Reply.Fail($"There is no {body.Tier} subscription to buy with coins");

                var balance = store.Balance(caller.UserId);
                if (balance < tier.Price)
                    return Reply.Fail($"Not enough coins: the {body.Tier} subscription costs {tier.Price} coins and you have {balance}");

                var accessUntil = store.ExtendAccess(caller.UserId, body.Tier, tier.Days, "Coins");
                store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = store.NewId(), UserId = caller.UserId, TxnType = tier.TxnType, CoinAmount = -tier.Price,
                    SourceRefs = $"subscription:{body.Tier}", Description = $"{body.Tier} subscription, {tier.Days} days", CreatedAt = DateTime.UtcNow,
                });
                return Reply.Ok(new PurchaseCoinSubscriptionResultVm
                {
                    Tier = body.Tier, CoinsSpent = tier.Price, AccessUntil = accessUntil, NewBalance = store.Balance(caller.UserId),
                });
            }
        });

        subscriptions.MapPost("VerifyStorePurchase", (VerifyStorePurchaseViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var pricing = store.SubscriptionPricing;
                int? days = (body.Store, body.SubscriptionId, body.BasePlanId) switch
                {
                    (StorePlatform.MicrosoftStore, StoreProductCatalog.ReaderProMonthlyProductIdWindows, _) => pricing.ReaderMonthlyDays,
                    (StorePlatform.MicrosoftStore, StoreProductCatalog.ReaderProYearlyProductIdWindows, _) => pricing.ReaderYearlyDays,
                    (StorePlatform.GooglePlay, StoreProductCatalog.ReaderProSubscriptionProductId, StoreProductCatalog.ReaderProMonthlyBasePlanId) => pricing.ReaderMonthlyDays,
                    (StorePlatform.GooglePlay, StoreProductCatalog.ReaderProSubscriptionProductId, StoreProductCatalog.ReaderProYearlyBasePlanId) => pricing.ReaderYearlyDays,
                    _ => null,
                };
                if (days is null)
                    return Reply.Fail($"{body.SubscriptionId} {body.BasePlanId} is not a Reader subscription product");

                var basePlanId = body.Store == StorePlatform.GooglePlay ? body.BasePlanId : null;
                if (store.RedeemStoreReceipt(caller.UserId, body.SubscriptionId, basePlanId, body.PurchaseToken) is { } refusal)
                    return Reply.Fail(refusal);
                return Reply.Ok(new VerifyStorePurchaseResultVm
                {
                    Tier = "Reader", AccessUntil = store.ExtendAccess(caller.UserId, "Reader", days.Value, "Store"),
                });
            }
        });

        routes.MapPost("api/Payments/InitiateReaderSubscription", (InitiateReaderSubscriptionViewModel body, Caller caller, HttpRequest request, StubStore store) =>
        {
            if (!SupportedCurrencies.All.Any(c => c.Code == body.Currency))
                return Reply.Fail($"The currency {body.Currency} is not supported");
            if (body.Tier != "Reader")
                return Reply.Fail($"The {body.Tier} subscription is not sold by card checkout");
            int? price = body.Plan switch { "Monthly" => store.SubscriptionPricing.ReaderMonthlyCoins, "Yearly" => store.SubscriptionPricing.ReaderYearlyCoins, _ => null };
            if (price is null)
                return Reply.Fail("Pick the Monthly or the Yearly plan");
            var payment = new StubPayment
            {
                TxRef = $"JT-{Guid.NewGuid():N}", UserId = caller.UserId, Kind = PaymentKind.ReaderSubscription, Plan = body.Plan,
                Description = $"Reader subscription, {body.Plan}", Currency = body.Currency, Amount = price.Value, CreatedAt = DateTime.UtcNow,
            };
            lock (store.Gate)
                store.Payments.Add(payment);
            return Reply.Ok(new InitiateReaderSubscriptionResultVm { TxRef = payment.TxRef, CheckoutUrl = PaymentEndpoints.CheckoutUrl(request, payment) }, "Checkout opened");
        });

        subscriptions.MapGet("GetReaderPricing", (Caller caller, StubStore store) =>
        {
            var pricing = store.SubscriptionPricing;
            return Reply.Ok(new ReaderSubscriptionPricingVm
            {
                MonthlyPriceCoins = pricing.ReaderMonthlyCoins, YearlyPriceCoins = pricing.ReaderYearlyCoins,
                MonthlyPeriodDays = pricing.ReaderMonthlyDays, YearlyPeriodDays = pricing.ReaderYearlyDays,
            });
        });

        subscriptions.MapGet("GetAiPricing", (Caller caller, StubStore store) =>
        {
            var pricing = store.SubscriptionPricing;
            return Reply.Ok(new AiSubscriptionPricingVm
            {
                BaseAiPriceCoins = pricing.BaseAiCoins, HigherAiPriceCoins = pricing.HigherAiCoins, PeriodDays = pricing.AiPeriodDays,
            });
        });
    }
}

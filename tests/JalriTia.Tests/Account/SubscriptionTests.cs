using Xunit;
using JalriTia.Domain.Constants.Statics;
using JalriTia.Client.Purchases;
using JalriTia.Stubs;
using JalriTia.Tests.Reader;

namespace JalriTia.Tests.Account;

/// <summary>Subscription status and prices, subscribing with coins, by checkout and through the app store via SubscriptionViewModel.</summary>
public class SubscriptionTests
{
    [Fact]
    public async Task TheScreenShowsTiersPricesAndThatTheBalanceIsShortOfTheMonthlyPrice()
    {
        await using var harness = await AccountHarness.StartAsync();
        var subscription = harness.NewSubscription();

        await subscription.InitializeAsync();

        Assert.Null(subscription.ErrorMessage);
        Assert.Equal((false, (DateTime?)null, false, false), (subscription.IsActive, subscription.AccessUntil, subscription.IsBaseAiActive, subscription.IsHigherAiActive));
        // Prices the screen loads: 1500 coins a month, 15000 a year, 1000 and 3000 for the two AI
        // tiers, each AI period 30 days.
        Assert.Equal((1500, 15000, 1000, 3000, 30), (subscription.MonthlyPriceCoins, subscription.YearlyPriceCoins, subscription.BaseAiPriceCoins, subscription.HigherAiPriceCoins, subscription.AiPeriodDays));
        // 40 coins is below the 1500 monthly price, hence NotEnoughCoins.
        Assert.Equal(((int?)40, true), (subscription.WalletBalance, subscription.NotEnoughCoins));
        // With NoStore and CheckoutOnly the store path is off, checkout is on, and no store offers
        // load.
        Assert.Equal((false, true, 0), (subscription.IapAvailable, subscription.FlutterwaveAvailable, subscription.StoreOffers.Count));
    }

    [Fact]
    public async Task CoinsBuyAReaderMonthOnlyWhenTheBalanceCoversItAndASecondMonthFollowsTheFirst()
    {
        await using var harness = await AccountHarness.StartAsync();
        var subscription = harness.NewSubscription();
        await subscription.InitializeAsync();

        // With 40 coins the purchase is refused and nothing is charged.
        await subscription.SubscribeWithCoinsCommand.ExecuteAsync(null);

        Assert.StartsWith("Not enough coins", subscription.ErrorMessage);
        Assert.Equal((false, (int?)40), (subscription.IsActive, subscription.WalletBalance));

        harness.GiveCoins(3000);
        // After a grant of 3000 the balance is 3040; one month at 1500 leaves 1540 and sets access
        // about 30 days ahead.
        await subscription.SubscribeWithCoinsCommand.ExecuteAsync(null);

        Assert.True(subscription.IsActive);
        Assert.Equal(1540, subscription.WalletBalance);
        Assert.InRange(subscription.AccessUntil!.Value, DateTime.UtcNow.AddDays(29.9), DateTime.UtcNow.AddDays(30));
        var firstEnd = subscription.AccessUntil.Value;

        // The higher AI tier costs 3000, more than the 1540 left, so it is refused.
        await subscription.SubscribeToAiTierCommand.ExecuteAsync("HigherAi");

        Assert.StartsWith("Not enough coins", subscription.ErrorMessage);
        Assert.False(subscription.IsHigherAiActive);

        // A second month runs on from the first end date rather than from now, taking the balance
        // from 1540 to 40.
        await subscription.SubscribeWithCoinsCommand.ExecuteAsync(null);

        Assert.Equal((firstEnd.AddDays(30), (int?)40), (subscription.AccessUntil, subscription.WalletBalance));
    }

    [Fact]
    public async Task AYearlyCheckoutStaysPendingUntilTestCodePaysAndThenGrantsAYear()
    {
        await using var harness = await AccountHarness.StartAsync();
        var subscription = harness.NewSubscription();
        await subscription.InitializeAsync();
        subscription.OpenFlutterwaveSheetCommand.Execute(null);
        subscription.SelectPlanCommand.Execute("Yearly");

        // Subscribing closes the sheet, opens one checkout URL and leaves the screen waiting,
        // while the server holds a Pending payment of 15000 for the Yearly plan.
        await subscription.SubscribeViaFlutterwaveCommand.ExecuteAsync(null);

        Assert.Equal((false, true, 1), (subscription.IsFlutterwaveSheetOpen, subscription.IsWaitingConfirmationResult, harness.Urls.Opened.Count));
        StubPayment payment;
        lock (harness.Store.Gate)
            payment = harness.Store.Payments.Single();
        Assert.Equal((PaymentKind.ReaderSubscription, "Yearly", 15000m, PaymentStatuses.Pending), (payment.Kind, payment.Plan, payment.Amount, payment.Status));

        // Completing the payment in the store is the change the waiting view model must notice;
        // Until waits for both the completed result and active access.
        lock (harness.Store.Gate)
            harness.Store.CompletePayment(payment);
        await ReaderHarness.Until(() => subscription.IsCompletedResult && subscription.IsActive);

        Assert.InRange(subscription.AccessUntil!.Value, DateTime.UtcNow.AddDays(364.9), DateTime.UtcNow.AddDays(365));
    }

    [Fact]
    public async Task WithoutAStoreRestoringSaysSoAndGrantsNothing()
    {
        await using var harness = await AccountHarness.StartAsync();
        var subscription = harness.NewSubscription();
        await subscription.InitializeAsync();

        // NoStore cannot connect, so restoring reports that and grants no access.
        await subscription.RestorePurchasesCommand.ExecuteAsync(null);

        Assert.Equal(("Could not connect to the store.", false), (subscription.ErrorMessage, subscription.IsActive));
    }

    [Fact]
    public async Task RestoringAPaidYearlyStoreSubscriptionFindsItsPlanAndGrantsAYearOnce()
    {
        await using var harness = await AccountHarness.StartAsync();
        var store = new AccountHarness.TestPaidStore(harness);
        // Records a paid purchase of the reader subscription product under the yearly base plan,
        // then offers its token as the one restorable purchase.
        var receipt = store.Record(StoreProductCatalog.ReaderProSubscriptionProductId, "yearly");
        store.Restorable.Add(new IapRestoredPurchase { ProductId = StoreProductCatalog.ReaderProSubscriptionProductId, IsSubscription = true, Receipt = receipt });
        var subscription = harness.NewSubscription(store);
        await subscription.InitializeAsync();

        await subscription.RestorePurchasesCommand.ExecuteAsync(null);

        Assert.Equal(("Restored 1 purchase(s).", true), (subscription.SuccessMessage, subscription.IsActive));
        Assert.InRange(subscription.AccessUntil!.Value, DateTime.UtcNow.AddDays(364.9), DateTime.UtcNow.AddDays(365));

        // The same receipt restored again does not verify, so no second year is granted.
        await subscription.RestorePurchasesCommand.ExecuteAsync(null);

        Assert.StartsWith("Found previous purchases, but none could be verified", subscription.SuccessMessage);
    }
}

/*
 * Drives WalletViewModel for a harness user whose wallet starts at 40 coins. It covers history
 * paging, and browser checkout that ends only when test code marks the stored payment paid or the
 * checkout page is cancelled. Store packs are bought through TestPaidStore. Balances are checked
 * by ledger arithmetic, and store receipts are checked against reuse.
 */
using Xunit;
using JalriTia.Client.Models;
using JalriTia.Stubs;
using JalriTia.Tests.Reader;

namespace JalriTia.Tests.Account;

/// <summary>The wallet, buying coins by checkout and in the app store through WalletViewModel against the stand-ins.</summary>
public class WalletTests
{
    [Fact]
    public async Task TheWalletShowsTheBalanceAndPagesTheHistoryNewestFirstWithNoStoreOnThisMachine()
    {
        await using var harness = await AccountHarness.StartAsync();
        // Adds 23 grants of 1 to 23 coins on consecutive days, 276 coins in all.
        lock (harness.Store.Gate)
            for (var day = 1; day <= 23; day++)
                harness.Store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = harness.Store.NewId(), UserId = harness.UserId, TxnType = "AdminGrant", CoinAmount = day, CreatedAt = new DateTime(2025, 4, day, 0, 0, 0, DateTimeKind.Utc),
                });
        var wallet = harness.NewWallet();

        await wallet.InitializeAsync();

        Assert.Equal(40 + 276, wallet.Balance);
        // The first page holds 20 entries, newest first, with more to load.
        Assert.Equal((20, true), (wallet.Transactions.Count, wallet.HasMoreTransactions));
        Assert.Equal(wallet.Transactions.OrderByDescending(t => t.CreatedAt), wallet.Transactions);
        // NoStore makes store packs unavailable.
        Assert.Equal((false, 0), (wallet.IapAvailable, wallet.StoreCoinPacks.Count));

        // The next page brings the last 5: the 23 grants plus two entries the user already had
        // make 25, the oldest being an OgCredit of 60.
        await wallet.LoadMoreTransactionsCommand.ExecuteAsync(null);

        Assert.Equal((25, false), (wallet.Transactions.Count, wallet.HasMoreTransactions));
        Assert.Equal(("OgCredit", 60), (wallet.Transactions[^1].TxnType, wallet.Transactions[^1].CoinAmount));
    }

    [Fact]
    public async Task BuyingCoinsOpensTheCheckoutWhichWaitsUnpaidUntilTestCodePays()
    {
        await using var harness = await AccountHarness.StartAsync();
        var wallet = harness.NewWallet();
        await wallet.InitializeAsync();
        wallet.OpenCoinPurchaseSheetCommand.Execute(null);
        // Zero coins is refused before any checkout opens, and the sheet stays open for
        // correction.
        wallet.CoinAmountInput = 0;

        await wallet.BuyCoinsCommand.ExecuteAsync(null);

        Assert.Equal(("Enter how many coins you want to buy.", true, 0), (wallet.CoinPurchaseErrorMessage, wallet.IsCoinPurchaseSheetOpen, harness.Urls.Opened.Count));

        // A quick amount of 5000 replaces the zero input; buying then closes the sheet and starts
        // waiting for payment.
        wallet.SelectQuickAmountCommand.Execute(5000);
        await wallet.BuyCoinsCommand.ExecuteAsync(null);

        Assert.Equal((false, true), (wallet.IsCoinPurchaseSheetOpen, wallet.IsWaitingConfirmationResult));
        StubPayment payment;
        lock (harness.Store.Gate)
            payment = harness.Store.Payments.Single();
        Assert.Equal(($"{harness.Stubs.Server.ApiBaseUrl}checkout/{payment.TxRef}", 5000m, "NGN"), (harness.Urls.Opened.Single(), payment.Amount, payment.Currency));
        // Waits over four seconds to show that an unpaid payment keeps the wallet waiting.
        await Task.Delay(4500);
        Assert.True(wallet.IsWaitingConfirmationResult);

        lock (harness.Store.Gate)
            harness.Store.CompletePayment(payment);
        // The poll reloads the balance and the history just after it shows the completed result.
        await ReaderHarness.Until(() => wallet.IsCompletedResult && wallet.Transactions.FirstOrDefault()?.TxnType == "CoinPurchase");

        // 40 plus the 5000 bought.
        Assert.Equal((int?)5040, wallet.Balance);
        Assert.Equal(("CoinPurchase", 5000), (wallet.Transactions[0].TxnType, wallet.Transactions[0].CoinAmount));
    }

    [Fact]
    public async Task CancellingOnTheCheckoutPageEndsThePurchaseAsFailed()
    {
        await using var harness = await AccountHarness.StartAsync();
        var wallet = harness.NewWallet();
        await wallet.InitializeAsync();
        wallet.OpenCoinPurchaseSheetCommand.Execute(null);
        await wallet.BuyCoinsCommand.ExecuteAsync(null);

        // Posting to the checkout URL's cancel path plays the user cancelling on the page; the
        // view must then leave the waiting state.
        using var browser = new HttpClient();
        (await browser.PostAsync(harness.Urls.Opened.Single() + "/cancel", null)).EnsureSuccessStatusCode();
        await ReaderHarness.Until(() => wallet.ResultState != PurchaseResultState.WaitingConfirmation);

        // A cancelled payment ends as PaymentFailed and the balance stays 40.
        Assert.Equal((PurchaseResultState.PaymentFailed, (int?)40), (wallet.ResultState, wallet.Balance));
    }

    [Fact]
    public async Task AStorePackPaidInTheStoreCreditsItsCoinsOnce()
    {
        await using var harness = await AccountHarness.StartAsync();
        var store = new AccountHarness.TestPaidStore(harness);
        var wallet = harness.NewWallet(store);
        await wallet.InitializeAsync();
        // TestPaidStore answers for every id it is asked about, and six packs load.
        Assert.Equal(6, wallet.StoreCoinPacks.Count);

        await wallet.BuyStorePackCommand.ExecuteAsync(wallet.StoreCoinPacks.Single(p => p.ProductId == "jalritia.coins.500"));

        // The pack credits 350 coins, taking 40 to 390, and the message is shown through
        // ErrorMessage.
        Assert.Equal(("350 coins added to your wallet.", (int?)390), (wallet.ErrorMessage, wallet.Balance));
        string receipt;
        lock (harness.Store.Gate)
            receipt = harness.Store.StoreReceipts.Single().PurchaseToken;
        // The same receipt a second time is refused as used; a fresh token recorded for another
        // product is unknown for this one, and neither credits coins.
        Assert.Equal((false, 0, "This purchase has already been used"), await harness.Wallet.VerifyStoreCoinPurchaseAsync("jalritia.coins.500", receipt));
        Assert.Equal((false, 0, "The store does not know this purchase"), await harness.Wallet.VerifyStoreCoinPurchaseAsync("jalritia.coins.500", store.Record("jalritia.coins.100", null)));
    }

    [Fact]
    public async Task AStorePackTheStoreHoldsAsUnpaidCreditsNothing()
    {
        await using var harness = await AccountHarness.StartAsync();
        var wallet = harness.NewWallet(new AccountHarness.TestPaidStore(harness, pays: false));
        await wallet.InitializeAsync();

        await wallet.BuyStorePackCommand.ExecuteAsync(wallet.StoreCoinPacks[0]);

        Assert.Equal(("The store reports this purchase as not paid", (int?)40), (wallet.ErrorMessage, wallet.Balance));
    }
}

using Xunit;
using JalriTia.Stubs;

namespace JalriTia.Tests.Account;

/// <summary>The wallet (J27) and its coin purchases in the app store (J29) through WalletViewModel against the stand-ins.</summary>
public class WalletTests
{
    [Fact]
    public async Task TheWalletShowsTheBalanceAndPagesTheHistoryNewestFirstWithNoStoreOnThisMachine()
    {
        await using var harness = await AccountHarness.StartAsync();
        lock (harness.Store.Gate)
            for (var day = 1; day <= 23; day++)
                harness.Store.LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = harness.Store.NewId(), UserId = harness.UserId, TxnType = "AdminGrant", CoinAmount = day, CreatedAt = new DateTime(2025, 4, day, 0, 0, 0, DateTimeKind.Utc),
                });
        var wallet = harness.NewWallet();

        await wallet.InitializeAsync();

        Assert.Equal(40 + 276, wallet.Balance);
        Assert.Equal((20, true), (wallet.Transactions.Count, wallet.HasMoreTransactions));
        Assert.Equal(wallet.Transactions.OrderByDescending(t => t.CreatedAt), wallet.Transactions);
        Assert.Equal((false, 0), (wallet.IapAvailable, wallet.StoreCoinPacks.Count));

        await wallet.LoadMoreTransactionsCommand.ExecuteAsync(null);

        Assert.Equal((25, false), (wallet.Transactions.Count, wallet.HasMoreTransactions));
        Assert.Equal(("OgCredit", 60), (wallet.Transactions[^1].TxnType, wallet.Transactions[^1].CoinAmount));
    }

    [Fact]
    public async Task AStorePackPaidInTheStoreCreditsItsCoinsOnce()
    {
        await using var harness = await AccountHarness.StartAsync();
        var store = new AccountHarness.TestPaidStore(harness);
        var wallet = harness.NewWallet(store);
        await wallet.InitializeAsync();
        Assert.Equal(6, wallet.StoreCoinPacks.Count);

        await wallet.BuyStorePackCommand.ExecuteAsync(wallet.StoreCoinPacks.Single(p => p.ProductId == "jalritia.coins.500"));

        Assert.Equal(("350 coins added to your wallet.", (int?)390), (wallet.ErrorMessage, wallet.Balance));
        string receipt;
        lock (harness.Store.Gate)
            receipt = harness.Store.StoreReceipts.Single().PurchaseToken;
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

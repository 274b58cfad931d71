/*
 * Tests the edition purchase flow of the title page view model against the in-process stub server.
 * Each test opens a fresh page through the statically imported OpenAsync and drives the view
 * model's commands or WalletService. It then checks the result in the stub store's payments and
 * entitlements, the local library and the recorded browser visits. The store is read or changed
 * directly under its Gate lock.
 */
using Xunit;
using JalriTia.Client.Models;
using JalriTia.Stubs;
using static JalriTia.Tests.TitleDetail.TitlePage;

namespace JalriTia.Tests.TitleDetail;

/// <summary>Buying an edition: free grants, the checkout stand-in that stays unpaid, and the payment status rules.</summary>
public class BuyEditionTests
{
    [Fact]
    public async Task BuyingOpensTheCheckoutPageAndAPaymentTheGatewayConfirmsGrantsTheEdition()
    {
        await using var page = await OpenAsync("second-street-bakery");
        var vm = page.ViewModel;

        // StartPurchase opens the purchase sheet for this paid edition, so a currency has to be
        // picked before BuyEdition sends the order.
        await vm.StartPurchaseCommand.ExecuteAsync(null);
        // Single throws unless exactly one offered currency has the code GHS.
        vm.SelectedCurrencyOption = vm.Currencies.Single(c => c.Code == "GHS");
        await vm.BuyEditionCommand.ExecuteAsync(null);

        Assert.True(vm.IsWaitingConfirmationResult && !vm.IsPurchaseSheetOpen);
        // The browser only records URLs, so the test fetches the single opened checkout URL itself
        // to read the page the stub server serves for it.
        var checkout = await new HttpClient().GetStringAsync(Assert.Single(page.Browser.Opened));
        Assert.Contains("Awaiting payment", checkout);
        var payment = page.Stubs.Server.Store.Payments.Single();
        // One tuple comparison checks status, amount, currency and edition together: a pending
        // payment of 1500 GHS for edition 108.
        Assert.Equal((PaymentStatuses.Pending, 1500m, "GHS", 108L), (payment.Status, payment.Amount, payment.Currency, payment.EditionId));

        // Completes the payment directly in the store, under its Gate lock, so the view model's
        // ongoing status poll sees it as completed.
        lock (page.Stubs.Server.Store.Gate)
            page.Stubs.Server.Store.CompletePayment(payment);
        // The poll adds the edition to the library just after it shows the completed result.
        await Until(() => vm.IsCompletedResult && page.Library.GetAllAsync().Result.Count == 1);

        // Checks the grant on the server side with the session's access token, not only in the
        // local library.
        var owned = (await page.Stubs.Api.GetMyEntitlementsAsync(page.Device.Auth.CurrentSession!.AccessToken)).Response!;
        Assert.Contains(owned, e => e.EditionId == 108 && e.OwnsWholeEdition);
        Assert.Equal(1020L, (await page.Library.GetAllAsync()).Single().ChapterId);
    }

    [Fact]
    public async Task AFreeEditionIsGrantedAtOnceWithoutCheckoutAndThenOpensInTheReader()
    {
        await using var page = await OpenAsync("a-quiet-inventory");

        // For this free edition StartPurchase alone grants it. No checkout URL is opened, and the
        // entitlement has a null ChapterId, the whole-edition form these tests look for.
        await page.ViewModel.StartPurchaseCommand.ExecuteAsync(null);

        Assert.True(page.ViewModel.IsFreeGrantedResult);
        Assert.Empty(page.Browser.Opened);
        Assert.Contains(page.Stubs.Server.Store.Entitlements, e => e.UserId == page.UserId && e.EditionId == 115 && e.ChapterId == null);
        Assert.Equal(1037L, (await page.Library.GetAllAsync()).Single().ChapterId);

        // Closes the result first, so the later check shows that StartReading leaves the
        // free-granted flag cleared.
        page.ViewModel.CloseResultCommand.Execute(null);
        await page.ViewModel.StartReadingCommand.ExecuteAsync(null);

        Assert.Equal(("reader", 1037L), (page.Navigation.Visits.Single().Route, page.Navigation.Visits[0].Parameters!["chapterId"]));
        Assert.False(page.ViewModel.IsFreeGrantedResult);
    }

    [Fact]
    public async Task ASerializedEditionIsNotSoldWholeAndTheRefusalIsShown()
    {
        await using var page = await OpenAsync("the-salt-road");

        // BuyEdition is called directly on a title whose editions are serialized, and the server's
        // refusal text becomes the purchase error message.
        await page.ViewModel.BuyEditionCommand.ExecuteAsync(null);

        Assert.True(page.ViewModel.IsErrorResult);
        Assert.Equal("Chapters of a serialized edition are unlocked one by one with coins", page.ViewModel.PurchaseErrorMessage);
        Assert.DoesNotContain(page.Stubs.Server.Store.Entitlements, e => e.UserId == page.UserId && e.EditionId == 101 && e.ChapterId == null);
    }

    [Fact]
    public async Task CancellingOnTheCheckoutPageFailsThePayment()
    {
        await using var page = await OpenAsync("second-street-bakery");
        // Starts the checkout through WalletService, bypassing the view model, so only the payment
        // status path is tested.
        var checkout = await page.Wallet.InitiateBookPurchaseAsync(108, "NGN");

        // Posting to the checkout URL plus "/cancel" acts as the payer cancelling on the checkout
        // page.
        var cancelled = await new HttpClient().PostAsync(checkout.CheckoutUrl + "/cancel", null);

        Assert.Contains("Cancelled by the payer", await cancelled.Content.ReadAsStringAsync());
        Assert.Equal("failed", await page.Wallet.GetPaymentStatusAsync(checkout.TxRef!));
    }

    [Fact]
    public async Task ACheckoutLeftOpenPastItsSessionFails()
    {
        await using var page = await OpenAsync("second-street-bakery");
        var checkout = await page.Wallet.InitiateBookPurchaseAsync(108, "NGN");
        Assert.Equal("pending", await page.Wallet.GetPaymentStatusAsync(checkout.TxRef!));

        // Moves CreatedAt back by the whole checkout lifetime, so the payment counts as expired
        // without waiting. The next status query then reports failed.
        lock (page.Stubs.Server.Store.Gate)
            page.Stubs.Server.Store.Payments.Single().CreatedAt -= StubStore.CheckoutLifetime;

        Assert.Equal("failed", await page.Wallet.GetPaymentStatusAsync(checkout.TxRef!));
        Assert.DoesNotContain(page.Stubs.Server.Store.Entitlements, e => e.UserId == page.UserId && e.EditionId == 108);
    }

    [Fact]
    public async Task AnotherReadersPaymentHasNoStatusForMe()
    {
        await using var page = await OpenAsync("second-street-bakery");
        var checkout = await page.Wallet.InitiateBookPurchaseAsync(108, "NGN");
        // A second device signs in as another user. Its token must not reveal the first user's
        // payment, so the stub answers with code 01.
        var other = page.Stubs.NewDevice("chidi_reads");
        await other.Auth.SignInAsync();

        var status = await page.Stubs.Api.GetPaymentStatusAsync(checkout.TxRef!, other.Auth.CurrentSession!.AccessToken);

        Assert.Equal(("01", "Payment not found"), (status.ResponseCode, status.ResponseMessage));
    }
}

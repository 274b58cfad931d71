using Xunit;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;
using JalriTia.Stubs;

namespace JalriTia.Tests.Account;

/// <summary>Identity verification through KycViewModel; the provider's side is filled in by test code, as the desktop hosts no widget.</summary>
public class KycTests
{
    /// <summary>
    /// Grants 30 days of Reader access in the store before the view model is built, so its first
    /// InitializeAsync already sees an eligible user and lands on Idle.
    /// </summary>
    private static async Task<KycViewModel> EligibleKycAsync(AccountHarness harness)
    {
        lock (harness.Store.Gate)
            harness.Store.ExtendAccess(harness.UserId, "Reader", 30, "Coins");
        var kyc = harness.NewKyc();
        await kyc.InitializeAsync();
        return kyc;
    }

    /// <summary>What the user did in the provider's widget, as the provider stand-in records it.</summary>
    private static void CompleteInWidget(AccountHarness harness, DateTime dateOfBirth, bool livenessPassed)
    {
        lock (harness.Store.Gate)
        {
            // Single throws unless exactly one verification exists, so this must follow exactly
            // one StartVerificationCommand.
            var verification = harness.Store.KycVerifications.Single();
            (verification.ProviderCompletedAt, verification.ProviderDateOfBirth, verification.ProviderLivenessPassed) = (DateTime.UtcNow, dateOfBirth, livenessPassed);
        }
    }

    [Fact]
    public async Task WithoutAReaderSubscriptionVerificationIsNotOfferedAndTheServerRefusesIt()
    {
        await using var harness = await AccountHarness.StartAsync();
        var kyc = harness.NewKyc();

        await kyc.InitializeAsync();

        Assert.Equal(KycStage.NotEligible, kyc.Stage);

        // Starting anyway shows the server's refusal while the stage stays NotEligible, and the
        // subscription link then records one visit to the subscription route.
        await kyc.StartVerificationCommand.ExecuteAsync(null);

        Assert.Equal(("Identity verification needs an active Reader subscription", KycStage.NotEligible), (kyc.ErrorMessage, kyc.Stage));
        await kyc.OpenSubscriptionCommand.ExecuteAsync(null);
        Assert.Equal("subscription", harness.Navigation.Visits.Single().Route);
    }

    [Fact]
    public async Task StartingOpensTheWidgetStageAndAnAdultWhoPassesIsVerified()
    {
        await using var harness = await AccountHarness.StartAsync();
        var kyc = await EligibleKycAsync(harness);
        Assert.Equal(KycStage.Idle, kyc.Stage);
        var widgetOpened = false;
        kyc.WidgetReadyToOpen += () => widgetOpened = true;

        await kyc.StartVerificationCommand.ExecuteAsync(null);

        Assert.Equal((KycStage.WidgetOpen, true, KycEndpoints.WidgetId), (kyc.Stage, widgetOpened, kyc.PendingDojahWidgetId));

        // A widget success message alone does not verify: until the provider side is filled in,
        // the server's status is Pending and the view model shows Failed.
        await kyc.HandleWidgetMessageAsync("success");

        Assert.Equal((KycStage.Failed, "Pending"), (kyc.Stage, kyc.LastStatus));

        CompleteInWidget(harness, new DateTime(1996, 5, 14), livenessPassed: true);
        await kyc.HandleWidgetMessageAsync("success");

        Assert.Equal(KycStage.Verified, kyc.Stage);
        // Initializing again reloads from the server, showing the verified state is kept there and
        // not only in the view model.
        await kyc.InitializeAsync();
        Assert.Equal(KycStage.Verified, kyc.Stage);
    }

    /// <summary>
    /// Case one: a birth date 17 years back with liveness passed yields Underage; case two: an
    /// adult of 30 whose liveness failed yields Failed; IsUnderage is expected true only for
    /// Underage.
    /// </summary>
    [Theory]
    [InlineData(-17, true, "Underage")]
    [InlineData(-30, false, "Failed")]
    public async Task AMinorOrAFailedLivenessCheckIsNotVerified(int yearsFromNow, bool livenessPassed, string status)
    {
        await using var harness = await AccountHarness.StartAsync();
        var kyc = await EligibleKycAsync(harness);
        await kyc.StartVerificationCommand.ExecuteAsync(null);
        CompleteInWidget(harness, DateTime.UtcNow.AddYears(yearsFromNow), livenessPassed);

        await kyc.HandleWidgetMessageAsync("success");

        Assert.Equal((KycStage.Failed, status, status == "Underage"), (kyc.Stage, kyc.LastStatus, kyc.IsUnderage));
        // The stored user must also stay unverified, read under the store's gate.
        lock (harness.Store.Gate)
            Assert.False(harness.Store.FindUser(harness.UserId)!.IsKycVerified);
    }
}

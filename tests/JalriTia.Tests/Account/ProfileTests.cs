using Xunit;
using JalriTia.Client.Platform;
using JalriTia.Domain.Models.Entities;
using JalriTia.Stubs;

namespace JalriTia.Tests.Account;

/// <summary>The profile, becoming an author and deleting the account through ProfileViewModel against the stand-ins.</summary>
public class ProfileTests
{
    /// <summary>
    /// A small generated PNG, used as the avatar upload and compared byte for byte with what the
    /// store keeps.
    /// </summary>
    private static readonly byte[] Png = PlaceholderMedia.Png(4, 4, 1);

    [Fact]
    public async Task TheProfileShowsFieldsStatsAndBalanceAndKeepsEditsAndAPhoto()
    {
        await using var harness = await AccountHarness.StartAsync();
        // One review rated 4 and one money-bought entitlement are what produce the stats asserted
        // below: ORDERS 1, AVG RATING 4.0, REVIEWS 1.
        lock (harness.Store.Gate)
        {
            harness.Store.TitleReviews.Add(new StubTitleReview { Id = harness.Store.NewId(), UserId = harness.UserId, TitleId = 1, Rating = 4 });
            harness.Store.Entitlements.Add(new StubEntitlement { UserId = harness.UserId, EditionId = 102, AcquiredVia = EntitlementSource.Money, AcquiredAt = DateTime.UtcNow });
        }
        var profile = harness.NewProfile();

        await profile.InitializeAsync();

        Assert.Equal(("ngozi_reads", "Enugu", false, (int?)40), (profile.Profile!.UserName, profile.Profile.City, profile.IsAuthor, profile.WalletBalance));
        Assert.Equal(["ORDERS 1", "AVG RATING 4.0", "REVIEWS 1"], profile.Stats.Select(s => $"{s.Label} {s.ValueDisplay}"));
        Assert.Null(profile.AvatarUrl);

        (profile.Profile.Bio, profile.Profile.StateProvince, profile.Profile.WebsiteUrl) = ("Mysteries on the 7:40 bus.", "Enugu State", "https://ngozi.example");
        await profile.SaveProfileCommand.ExecuteAsync(null);
        harness.Files.Next.Add(new PickedFile { FileName = "me.png", ContentType = "image/png", Bytes = Png });
        // The picker hands back the PNG queued on the line before; the upload uses whatever
        // Files.Next holds at this moment.
        await profile.UploadAvatarCommand.ExecuteAsync(null);

        Assert.Null(profile.ErrorMessage);
        // A second view model reloads from the server, so these checks prove the save and the
        // upload were stored and not just held in memory.
        var reloaded = harness.NewProfile();
        await reloaded.InitializeAsync();
        Assert.Equal(("Mysteries on the 7:40 bus.", "Enugu State", "https://ngozi.example"), (reloaded.Profile!.Bio, reloaded.Profile.StateProvince, reloaded.Profile.WebsiteUrl));
        // The avatar URL ends in a ?v= suffix after the user id; only the prefix is fixed, so
        // StartsWith is used.
        Assert.StartsWith($"{harness.Stubs.Server.ApiBaseUrl}api/UserManagement/GetUserAvatar/{harness.UserId}?v=", reloaded.AvatarUrl);
        lock (harness.Store.Gate)
            Assert.Equal(Png, harness.Store.FindUser(harness.UserId)!.AvatarBytes);

        await profile.OpenWalletCommand.ExecuteAsync(null);
        await profile.OpenSupportCommand.ExecuteAsync(null);
        await profile.OpenPrivacyPolicyCommand.ExecuteAsync(null);
        Assert.Equal(["wallet", "support"], harness.Navigation.Visits.Select(v => v.Route));
        Assert.Equal(["https://reader-portal.example/privacy"], harness.Urls.Opened);
    }

    [Fact]
    public async Task APhotoThatIsNotAnImageIsRefused()
    {
        await using var harness = await AccountHarness.StartAsync();
        var profile = harness.NewProfile();
        await profile.InitializeAsync();
        harness.Files.Next.Add(new PickedFile { FileName = "me.txt", ContentType = "text/plain", Bytes = "hello"u8.ToArray() });

        // A text file is refused by its content type, and the profile keeps no avatar.
        await profile.UploadAvatarCommand.ExecuteAsync(null);

        Assert.Equal(("The photo must be a JPEG, PNG, WebP or GIF image", false), (profile.ErrorMessage, profile.Profile!.HasAvatar));
    }

    [Fact]
    public async Task BecomingAnAuthorGivesTheRoleThatTheRefreshedTokenCarries()
    {
        await using var harness = await AccountHarness.StartAsync();
        var profile = harness.NewProfile();
        await profile.InitializeAsync();

        await profile.BecomeAuthorCommand.ExecuteAsync(null);

        // The Author role appears in the current session's roles as well as in the view model, and
        // the author titles link then records one visit.
        Assert.True(profile.IsAuthor);
        Assert.Contains("Author", harness.Device.Auth.CurrentSession!.Roles);
        await profile.OpenAuthorTitlesCommand.ExecuteAsync(null);
        Assert.Equal("authortitles", harness.Navigation.Visits.Single().Route);
    }

    [Fact]
    public async Task DeletingTheAccountNeedsTheLiveCodeAndThenSignsOutForGood()
    {
        await using var harness = await AccountHarness.StartAsync();
        var profile = harness.NewProfile();
        await profile.InitializeAsync();
        var signedOut = false;
        profile.SignedOut += () => signedOut = true;
        // Token and user id are captured now because harness.UserId reads the current session,
        // which is null once deletion signs the device out.
        var (token, userId) = (harness.Device.Auth.CurrentSession!.AccessToken, harness.UserId);
        profile.OpenDeleteAccountSheetCommand.Execute(null);

        await profile.RequestAccountDeletionCommand.ExecuteAsync(null);
        profile.DeleteConfirmationCode = "12345x";
        // First a wrong code: the code counts as sent, the error is shown and no sign-out happens.
        await profile.ConfirmAccountDeletionCommand.ExecuteAsync(null);

        Assert.Equal((true, "That code is wrong or has expired", false), (profile.DeleteCodeSent, profile.DeleteErrorMessage, signedOut));

        lock (harness.Store.Gate)
        {
            // Uses the real pending code but moves its expiry one second into the past, so
            // confirmation must fail with the same message.
            var user = harness.Store.FindUser(harness.UserId)!;
            (profile.DeleteConfirmationCode, user.PendingDeleteCodeExpiresAt) = (user.PendingDeleteCode!, DateTime.UtcNow.AddSeconds(-1));
        }
        await profile.ConfirmAccountDeletionCommand.ExecuteAsync(null);

        Assert.Equal(("That code is wrong or has expired", false), (profile.DeleteErrorMessage, signedOut));

        // A new request issues a fresh code, which is read back from the store and then accepted.
        await profile.RequestAccountDeletionCommand.ExecuteAsync(null);
        lock (harness.Store.Gate)
            profile.DeleteConfirmationCode = harness.Store.Users.Single(u => u.Id == harness.UserId).PendingDeleteCode!;
        await profile.ConfirmAccountDeletionCommand.ExecuteAsync(null);

        Assert.Equal((true, false, (object?)null), (signedOut, profile.IsDeleteAccountSheetOpen, (object?)harness.Device.Auth.CurrentSession));
        // The old access token now gets response code 04 from the profile endpoint, and the user
        // row is marked deleted.
        Assert.Equal("04", (await harness.Stubs.Api.GetMyProfileAsync(token)).ResponseCode);
        lock (harness.Store.Gate)
            Assert.True(harness.Store.Users.Single(u => u.Id == userId).IsDeleted);
    }
}

/*
 * Stands in for the backend's identity-verification endpoints under api/Kyc
 * and, behind them, the KYC provider:
 * - POST StartVerification: refused unless the caller's Reader or CreatorPro access is active; opens a
 *   Pending verification and gives its reference with the provider widget's ids;
 * - POST ConfirmVerification {referenceId}: asks the provider stand-in how the caller's verification
 *   went. Not completed in the widget: still Pending. Completed: Failed without a birth date or a
 *   passed liveness check, Underage below 18 at that birth date, else Verified, which marks the user
 *   verified.
 */
using System.Security.Cryptography;
using JalriTia.Domain.Dtos.KycDtos;

namespace JalriTia.Stubs;

public class KycEndpoints : IEndpointGroup
{
    public const string WidgetAppId = "stand-in-kyc-app";
    public const string WidgetPublicKey = "stand-in-kyc-public-key";
    public const string WidgetId = "stand-in-kyc-widget";

    public void Map(IEndpointRouteBuilder routes)
    {
        var kyc = routes.MapGroup("api/Kyc");

        kyc.MapPost("StartVerification", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (!store.IsActive(caller.UserId, "Reader") && !store.IsActive(caller.UserId, "CreatorPro"))
                    return Reply.Fail("Identity verification needs an active Reader subscription");

                var verification = new StubKycVerification
                {
                    ReferenceId = "kyc_" + Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(12)),
                    UserId = caller.UserId,
                    CreatedAt = DateTime.UtcNow,
                };
                store.KycVerifications.Add(verification);
                return Reply.Ok(new StartKycVerificationResultVm
                {
                    ReferenceId = verification.ReferenceId, DojahAppId = WidgetAppId, DojahPublicKey = WidgetPublicKey, DojahWidgetId = WidgetId,
                });
            }
        });

        kyc.MapPost("ConfirmVerification", (ConfirmKycVerificationViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var verification = store.KycVerifications.FirstOrDefault(v => v.ReferenceId == body.ReferenceId && v.UserId == caller.UserId);
                if (verification is null)
                    return Reply.Fail("There is no such verification of yours");

                if (verification.Status == "Pending" && verification.ProviderCompletedAt is { } completedAt)
                {
                    verification.Status = verification.ProviderDateOfBirth is not { } born || !verification.ProviderLivenessPassed ? "Failed"
                        : born.AddYears(18) > completedAt ? "Underage"
                        : "Verified";
                    if (verification.Status == "Verified")
                    {
                        caller.User.IsKycVerified = true;
                        caller.User.DateOfBirth = verification.ProviderDateOfBirth;
                    }
                }
                return Reply.Ok(new ConfirmKycVerificationResultVm { IsVerified = verification.Status == "Verified", Status = verification.Status });
            }
        });
    }
}

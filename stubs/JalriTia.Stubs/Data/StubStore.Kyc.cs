/*
 * Part of the backend API stand-in, and the stand-in for the KYC provider: verifications opened by
 * StartVerification. The provider's side of a verification
 * (what the user did in its widget) stays empty until test code fills it in: the desktop app hosts
 * no widget, so nobody completes one there.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubKycVerification> KycVerifications { get; set; } = [];
}

public class StubKycVerification
{
    public string ReferenceId { get; set; } = string.Empty;
    public long UserId { get; set; }
    /// <summary>Pending, Verified, Underage or Failed.</summary>
    public string Status { get; set; } = "Pending";
    public DateTime CreatedAt { get; set; }

    /// <summary>Provider side: when the user finished the widget, the birth date read from their document and the liveness check.</summary>
    public DateTime? ProviderCompletedAt { get; set; }
    public DateTime? ProviderDateOfBirth { get; set; }
    public bool ProviderLivenessPassed { get; set; }
}

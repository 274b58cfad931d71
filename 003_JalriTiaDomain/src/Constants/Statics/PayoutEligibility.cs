/*
 * Decides whether a balance may be paid out, returning a flag and, when refused, a reason.
 */
namespace JalriTia.Domain.Constants.Statics;

public class PayoutEligibilityResult
{
    public bool IsEligible { get; set; }
    public string? Reason { get; set; }
}

public static class PayoutEligibility
{
    /// <summary>
    /// Pure eligibility check. Runs in three tiers: already pending,
    /// below-threshold, KYC/KYB.
    /// </summary>
    public static PayoutEligibilityResult Evaluate(
        decimal availableNetAmount,
        decimal payoutThresholdNgn,
        decimal kycThresholdNgn,
        bool isKycVerified,
        bool alreadyPending)
    {
        // The checks run in a fixed order, so a pending payout is reported even when the balance
        // is also too low.
        if (alreadyPending)
        {
            return new PayoutEligibilityResult
            {
                IsEligible = false,
                Reason = "A payout is already pending for this recipient"
            };
        }

        // A balance equal to the threshold passes: with a threshold of 5000, a balance of 5000
        // moves on.
        if (availableNetAmount < payoutThresholdNgn)
        {
            return new PayoutEligibilityResult
            {
                IsEligible = false,
                Reason = $"Available balance (₦{availableNetAmount:N2}) is below the payout threshold (₦{payoutThresholdNgn:N2})"
            };
        }

        // The comparison is strict, so a balance equal to kycThresholdNgn needs no verification. A
        // balance of 60000 against 50000 is refused when unverified.
        if (availableNetAmount > kycThresholdNgn && !isKycVerified)
        {
            return new PayoutEligibilityResult
            {
                IsEligible = false,
                Reason = "KYC/KYB verification is required for payouts over ₦50,000"
            };
        }

        // Reason stays null when the payout is eligible.
        return new PayoutEligibilityResult { IsEligible = true };
    }
}

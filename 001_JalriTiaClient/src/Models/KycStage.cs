namespace JalriTia.Client.Models;

/// <summary>
/// Discrete stages of the KYC flow.
/// </summary>
public enum KycStage
{
    /// <summary>Initial load - fetching the session's current KYC state.</summary>
    Loading,
    /// <summary>The user is verified. Terminal state.</summary>
    Verified,
    /// <summary>The user is not eligible.</summary>
    NotEligible,
    /// <summary>Idle - nothing attempted yet.</summary>
    Idle,
    /// <summary>The Flutterwave widget is open; awaiting its close/redirect callback.</summary>
    WidgetOpen,
    /// <summary>Confirming the result with the backend.</summary>
    Confirming,
    /// <summary>Verification failed - message shown, user can retry.</summary>
    Failed,
}

namespace JalriTia.Client.Models;

/// <summary>
/// Discrete result states of a checkout attempt.
/// </summary>
public enum PurchaseResultState
{
    None,
    FreeGranted,
    WaitingConfirmation,
    Completed,
    PaymentFailed,
    Error,
}

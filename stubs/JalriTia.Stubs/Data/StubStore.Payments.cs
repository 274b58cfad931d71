/*
 * Part of the backend API stand-in: the card checkout gateway's payments.
 * A payment is opened by an Initiate… endpoint and stays pending: the stand-in gateway page
 * (Endpoints/PaymentEndpoints.cs) takes no money. It ends as failed when the payer cancels on that page
 * or when its checkout session runs past CheckoutLifetime. Only test code calls CompletePayment,
 * which grants what the payment bought; each kind of purchase adds its case there.
 */
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public partial class StubStore
{
    /// <summary>How long a checkout session stays open at the gateway before it fails unpaid.</summary>
    public static readonly TimeSpan CheckoutLifetime = TimeSpan.FromMinutes(10);

    public List<StubPayment> Payments { get; set; } = [];

    /// <summary>pending, completed or failed, as GetPaymentStatus reports it; a pending payment past its lifetime fails.</summary>
    public string PaymentStatus(StubPayment payment)
    {
        if (payment.Status == PaymentStatuses.Pending && DateTime.UtcNow - payment.CreatedAt > CheckoutLifetime)
            FailPayment(payment, "The checkout session expired before payment");
        return payment.Status;
    }

    /// <summary>Ends a pending payment unpaid.</summary>
    public void FailPayment(StubPayment payment, string reason)
    {
        if (payment.Status != PaymentStatuses.Pending)
            return;
        payment.Status = PaymentStatuses.Failed;
        payment.FailureReason = reason;
        payment.EndedAt = DateTime.UtcNow;
    }

    /// <summary>The gateway's confirmation of a payment, which only tests give: grants what it bought.</summary>
    public void CompletePayment(StubPayment payment)
    {
        if (payment.Status != PaymentStatuses.Pending)
            return;
        payment.Status = PaymentStatuses.Completed;
        payment.EndedAt = DateTime.UtcNow;
        switch (payment.Kind)
        {
            case PaymentKind.Book:
                if (!Entitlements.Any(e => e.UserId == payment.UserId && e.EditionId == payment.EditionId && e.ChapterId == null))
                    Entitlements.Add(new StubEntitlement { UserId = payment.UserId, EditionId = payment.EditionId!.Value, AcquiredVia = EntitlementSource.Money, AcquiredAt = payment.EndedAt.Value });
                break;
            case PaymentKind.Coins:
                LedgerTxns.Add(new StubLedgerTxn
                {
                    TxnId = NewId(), UserId = payment.UserId, TxnType = "CoinPurchase", CoinAmount = payment.Coins!.Value,
                    SourceRefs = $"payment:{payment.TxRef}", Description = $"Bought {payment.Coins} coins", CreatedAt = payment.EndedAt.Value,
                });
                break;
            case PaymentKind.ReaderSubscription:
                ExtendAccess(payment.UserId, "Reader", payment.Plan == "Yearly" ? SubscriptionPricing.ReaderYearlyDays : SubscriptionPricing.ReaderMonthlyDays, "Checkout");
                break;
        }
    }
}

public enum PaymentKind
{
    Book,
    Coins,
    ReaderSubscription,
}

public static class PaymentStatuses
{
    public const string Pending = "pending";
    public const string Completed = "completed";
    public const string Failed = "failed";
}

public class StubPayment
{
    public string TxRef { get; set; } = string.Empty;
    public long UserId { get; set; }
    public PaymentKind Kind { get; set; }
    /// <summary>Book: the edition bought whole.</summary>
    public long? EditionId { get; set; }
    /// <summary>Coins: how many coins are credited.</summary>
    public int? Coins { get; set; }
    /// <summary>ReaderSubscription: Monthly or Yearly.</summary>
    public string? Plan { get; set; }
    /// <summary>What the gateway page says is being paid for.</summary>
    public string Description { get; set; } = string.Empty;
    public string Currency { get; set; } = "NGN";
    public decimal Amount { get; set; }
    public string Status { get; set; } = PaymentStatuses.Pending;
    public string? FailureReason { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime? EndedAt { get; set; }
}

/*
 * Stands in for the backend's book checkout under api/Payments and
 * for the card checkout gateway's hosted page (§5):
 * - POST api/Payments/InitiateBookPurchase {currency, editionId}: an edition already owned whole, or a
 *   free one, is granted at once (alreadyGranted); a paid Standalone or BookSet edition opens a pending
 *   payment whose checkoutUrl is the gateway page below; Serialized editions are sold chapter by chapter;
 * - GET api/Payments/GetPaymentStatus?txRef=: pending, completed or failed, for the payment's owner only;
 * - GET checkout/{txRef}: the gateway's payment page. It takes no money: it shows the order as awaiting
 *   payment and offers only to cancel it (POST checkout/{txRef}/cancel), which fails the payment. A payment
 *   nobody cancels fails once its checkout session expires (StubStore.CheckoutLifetime).
 */
using System.Net;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos.PaymentDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class PaymentEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var payments = routes.MapGroup("api/Payments");

        payments.MapPost("InitiateBookPurchase", (InitiateBookPurchaseViewModel body, Caller caller, HttpRequest request, StubStore store) =>
        {
            if (!SupportedCurrencies.All.Any(c => c.Code == body.Currency))
                return Reply.Fail($"The currency {body.Currency} is not supported");
            lock (store.Gate)
            {
                var edition = store.Editions.FirstOrDefault(e => e.Id == body.EditionId && e.IsPublished && !e.IsHidden);
                var title = edition is null ? null : store.Titles.FirstOrDefault(t => t.Id == edition.TitleId && t.IsPublished);
                if (edition is null || title is null)
                    return Reply.Fail("This edition is not for sale", StatusCodes.Status404NotFound);
                if (edition.Group == BookGroup.Serialized)
                    return Reply.Fail("Chapters of a serialized edition are unlocked one by one with coins");

                if (store.Entitlements.Any(e => e.UserId == caller.UserId && e.EditionId == edition.Id && e.ChapterId == null))
                    return Reply.Ok(new InitiateBookPurchaseResultVm { AlreadyGranted = true }, "You already own this edition");
                if (edition.Price <= 0)
                {
                    store.Entitlements.Add(new StubEntitlement { UserId = caller.UserId, EditionId = edition.Id, AcquiredVia = EntitlementSource.Grant, AcquiredAt = DateTime.UtcNow });
                    return Reply.Ok(new InitiateBookPurchaseResultVm { AlreadyGranted = true }, "Added to your library");
                }

                var payment = new StubPayment
                {
                    TxRef = $"JT-{Guid.NewGuid():N}",
                    UserId = caller.UserId,
                    Kind = PaymentKind.Book,
                    EditionId = edition.Id,
                    Description = $"{title.Name} — {edition.VersionLabel ?? edition.Format.ToString()}",
                    Currency = body.Currency,
                    Amount = edition.Price,
                    CreatedAt = DateTime.UtcNow,
                };
                store.Payments.Add(payment);
                return Reply.Ok(new InitiateBookPurchaseResultVm { TxRef = payment.TxRef, CheckoutUrl = CheckoutUrl(request, payment) }, "Checkout opened");
            }
        });

        payments.MapGet("GetPaymentStatus", (string txRef, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return store.Payments.FirstOrDefault(p => p.TxRef == txRef && p.UserId == caller.UserId) is { } payment
                    ? Reply.Ok(new PaymentStatusVm { Status = store.PaymentStatus(payment) })
                    : Reply.Fail("Payment not found", StatusCodes.Status404NotFound);
        });

        routes.MapGet("checkout/{txRef}", (string txRef, StubStore store) =>
        {
            lock (store.Gate)
                return store.Payments.FirstOrDefault(p => p.TxRef == txRef) is { } payment
                    ? Page(payment, store.PaymentStatus(payment))
                    : Results.Content(Html("Payment not found", "<p>There is no payment with this reference.</p>"), "text/html", statusCode: StatusCodes.Status404NotFound);
        });

        routes.MapPost("checkout/{txRef}/cancel", (string txRef, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (store.Payments.FirstOrDefault(p => p.TxRef == txRef) is not { } payment)
                    return Results.Content(Html("Payment not found", "<p>There is no payment with this reference.</p>"), "text/html", statusCode: StatusCodes.Status404NotFound);
                store.FailPayment(payment, "Cancelled by the payer");
                return Page(payment, store.PaymentStatus(payment));
            }
        });
    }

    /// <summary>The gateway page of a payment, on the host the app reached the API on.</summary>
    public static string CheckoutUrl(HttpRequest request, StubPayment payment) => $"{request.Scheme}://{request.Host}/checkout/{payment.TxRef}";

    private static IResult Page(StubPayment payment, string status)
    {
        var order = $"<p>{WebUtility.HtmlEncode(payment.Description)}</p><p>Amount: ₦{payment.Amount:N2} (paid in {WebUtility.HtmlEncode(payment.Currency)})</p><p>Reference: {payment.TxRef}</p>";
        var body = status switch
        {
            PaymentStatuses.Pending => order + $"<p>Awaiting payment. This checkout takes no cards; it closes unpaid at {payment.CreatedAt + StubStore.CheckoutLifetime:HH:mm} UTC.</p>"
                                             + $"<form method=\"post\" action=\"/checkout/{payment.TxRef}/cancel\"><button type=\"submit\">Cancel payment</button></form>",
            PaymentStatuses.Failed => order + $"<p>Payment failed: {WebUtility.HtmlEncode(payment.FailureReason)}. You can close this page.</p>",
            _ => order + "<p>Payment received. You can close this page.</p>",
        };
        return Results.Content(Html("JalriTia checkout", body), "text/html");
    }

    private static string Html(string heading, string body)
        => $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{heading}</title></head><body><h1>{heading}</h1>{body}</body></html>";
}

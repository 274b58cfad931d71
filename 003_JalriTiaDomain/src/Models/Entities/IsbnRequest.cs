/*
 * Tracks one request for an ISBN on an edition, and optionally a physical edition, through payment
 * or waiver, submission to an agency, and issue or rejection. Each stage has its own nullable
 * timestamp, actor and reason fields, so a null stamp means that stage has not been recorded.
 * IsbnAssignmentId and FulfilledFromPool link the outcome to an IsbnAssignment and show whether it
 * came from the pool. NeedsRefund and RefundedAt carry a refund flag and its time.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class IsbnRequest
{
    public long Id { get; set; }
    public long EditionId { get; set; }
    public long? PhysicalEditionId { get; set; }
    public long RequestedByUserId { get; set; }
    public bool IsAdminInitiated { get; set; }
    public IsbnRequestStatus Status { get; set; }
    public decimal FeeNgn { get; set; }
    public string? RequesterNotes { get; set; }
    public string? PaymentTxRef { get; set; }
    public DateTime? PaidAt { get; set; }
    public long? WaivedByUserId { get; set; }
    public string? WaiverReason { get; set; }
    public DateTime? WaivedAt { get; set; }
    public string? Agency { get; set; }
    public string? AgencyCountry { get; set; }
    public string? AgencyReference { get; set; }
    public DateTime? SubmittedAt { get; set; }
    public long? IsbnAssignmentId { get; set; }
    public bool FulfilledFromPool { get; set; }
    public long? HandledByUserId { get; set; }
    public DateTime? IssuedAt { get; set; }
    public string? RejectionReason { get; set; }
    public DateTime? RejectedAt { get; set; }
    public bool NeedsRefund { get; set; }
    public DateTime? RefundedAt { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }

    // Navigation
    public Edition Edition { get; set; } = null!;
    public PhysicalEdition? PhysicalEdition { get; set; }
}

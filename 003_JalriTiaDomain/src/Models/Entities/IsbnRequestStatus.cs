/*
 * Stages of an ISBN request, from awaiting payment through to issued or rejected.
 */
namespace JalriTia.Domain.Models.Entities;

public enum IsbnRequestStatus { AwaitingPayment, Paid, Waived, SubmittedToAgency, Issued, Rejected }

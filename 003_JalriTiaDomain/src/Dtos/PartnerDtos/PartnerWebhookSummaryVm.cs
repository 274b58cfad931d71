/*
 * Declares PartnerWebhookSummaryVm as a memberless class that carries no values.
 */
namespace JalriTia.Domain.Dtos.PartnerDtos;

public class PartnerWebhookSummaryVm;

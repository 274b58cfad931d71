/*
 * Declares EscalateSupportTicketViewModel, a class with no properties or fields of its own.
 */
namespace JalriTia.Domain.Dtos.SupportDtos;

public class EscalateSupportTicketViewModel;

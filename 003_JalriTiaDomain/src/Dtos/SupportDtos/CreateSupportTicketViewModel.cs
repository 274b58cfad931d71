/*
 * Declares CreateSupportTicketViewModel as a memberless class that carries no values.
 */
namespace JalriTia.Domain.Dtos.SupportDtos;

public class CreateSupportTicketViewModel;

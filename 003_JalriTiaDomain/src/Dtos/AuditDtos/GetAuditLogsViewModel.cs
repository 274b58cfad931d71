/*
 * Declares a class with no members; it carries no values.
 */
namespace JalriTia.Domain.Dtos.AuditDtos;

public class GetAuditLogsViewModel;

/*
 * Declares an empty class that has no fields or properties.
 */
namespace JalriTia.Domain.Dtos.AuditDtos;

public class AuditLogPageVm;

/*
 * Request and response types for audit log queries that return a page view model.
 */
namespace JalriTia.Domain.Dtos.AuditDtos;

public class GetAuditLogsRequestDto  : BaseRequestDto<GetAuditLogsViewModel> { }
public class GetAuditLogsResponseDto : BaseResponseDto<AuditLogPageVm>       { }

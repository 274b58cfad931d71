/*
 * Flat shape for one audit log entry; user id, username, IP, entity id and details are nullable,
 * so entries without them can still be represented.
 */
namespace JalriTia.Domain.Dtos.AuditDtos;

public class AuditLogVm
{
    public long      Id         { get; set; }
    public string    Action     { get; set; } = string.Empty;
    public string    EntityName { get; set; } = string.Empty;
    public DateTime  OccurredAt { get; set; }
    public long?     UserId     { get; set; }
    public string?   Username   { get; set; }
    public string?   Ip         { get; set; }
    public string?   EntityId   { get; set; }
    public string?   Details    { get; set; }
}

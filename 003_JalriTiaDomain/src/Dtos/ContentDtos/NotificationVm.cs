/*
 * Holds one notification: id, type, message, optional media title and chapter id, read flag and
 * creation time.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class NotificationVm
{
    public long Id { get; set; }
    public string Type { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string? MediaTitle { get; set; }
    public long? ChapterId { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreatedAtUtc { get; set; }
}

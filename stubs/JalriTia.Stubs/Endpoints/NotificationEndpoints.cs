/*
 * Stands in for the backend's unread-notification count, GET api/Notifications/GetUnreadCount (shared/jobs.md
 * §2.2 #37): the number of the caller's notifications not yet read. Only this route, which the Discover bell
 * badge reads; the notifications screen's group (list, mark read) supersedes this file with its own, and the
 * notification rows declared below with it.
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class NotificationEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        routes.MapGet("api/Notifications/GetUnreadCount", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(new UnreadNotificationCountVm { Count = store.Notifications.Count(n => n.UserId == caller.UserId && !n.IsRead) });
        });
    }
}

public partial class StubStore
{
    public List<StubNotification> Notifications { get; set; } = [];
}

public class StubNotification
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public NotificationType Type { get; set; }
    public string Message { get; set; } = string.Empty;
    public string? MediaTitle { get; set; }
    public long? ChapterId { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreatedAtUtc { get; set; }
}

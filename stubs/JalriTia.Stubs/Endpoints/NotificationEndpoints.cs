/*
 * Stands in for the backend's notification endpoints under api/Notifications:
 * - GET ListNotifications: the caller's notifications, newest first;
 * - GET GetUnreadCount: how many of them are unread;
 * - POST MarkAsRead {notificationId}: marks one of the caller's own as read (another user's is refused);
 * - POST MarkAllAsRead {}: marks all the caller's as read, answering how many changed.
 * The rows are added by StubStore.AddNotification (Data/StubStore.Notifications.cs).
 */
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Stubs;

public class NotificationEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var notifications = routes.MapGroup("api/Notifications");

        notifications.MapGet("ListNotifications", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(store.Notifications
                    .Where(n => n.UserId == caller.UserId)
                    .OrderByDescending(n => n.CreatedAtUtc).ThenByDescending(n => n.Id)
                    .Select(n => new NotificationVm
                    {
                        Id = n.Id, Type = n.Type.ToString(), Message = n.Message, MediaTitle = n.MediaTitle,
                        ChapterId = n.ChapterId, IsRead = n.IsRead, CreatedAtUtc = n.CreatedAtUtc,
                    })
                    .ToList());
        });

        notifications.MapGet("GetUnreadCount", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
                return Reply.Ok(new UnreadNotificationCountVm { Count = store.Notifications.Count(n => n.UserId == caller.UserId && !n.IsRead) });
        });

        notifications.MapPost("MarkAsRead", (MarkNotificationReadViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var notification = store.Notifications.FirstOrDefault(n => n.Id == body.NotificationId && n.UserId == caller.UserId);
                if (notification is null)
                    return Reply.Fail("Notification not found", StatusCodes.Status404NotFound);
                notification.IsRead = true;
                return Reply.Ok(new StringPayload { data = notification.Id.ToString() }, "Marked as read");
            }
        });

        notifications.MapPost("MarkAllAsRead", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var unread = store.Notifications.Where(n => n.UserId == caller.UserId && !n.IsRead).ToList();
                unread.ForEach(n => n.IsRead = true);
                return Reply.Ok(new StringPayload { data = unread.Count.ToString() }, "All notifications marked as read");
            }
        });
    }
}

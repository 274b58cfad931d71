/*
 * Notification shapes. Listing and unread-count queries take empty view models, the count response
 * carries a single integer, and marking a notification read uses MarkNotificationReadViewModel.
 */
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListNotificationsViewModel;

public class GetUnreadNotificationCountViewModel;

public class ListNotificationsRequestDto : BaseRequestDto<ListNotificationsViewModel>;

public class ListNotificationsResponseDto : BaseResponseDto<List<NotificationVm>>;

public class GetUnreadNotificationCountRequestDto : BaseRequestDto<GetUnreadNotificationCountViewModel>;

public class GetUnreadNotificationCountResponseDto : BaseResponseDto<UnreadNotificationCountVm>;

public class UnreadNotificationCountVm
{
    public int Count { get; set; }
}

public class MarkNotificationReadRequestDto : BaseRequestDto<MarkNotificationReadViewModel>;

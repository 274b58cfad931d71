/*
 * Marking all notifications read needs no input fields, so the view model is empty.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

using JalriTia.Domain.Models.BaseModels;

public class MarkAllNotificationsReadRequestDto : BaseRequestDto<MarkAllNotificationsReadViewModel> { }
public class MarkAllNotificationsReadResponseDto : BaseResponseDto<StringPayload> { }
public class MarkAllNotificationsReadViewModel {}

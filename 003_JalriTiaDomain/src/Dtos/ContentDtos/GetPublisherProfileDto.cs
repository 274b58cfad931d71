/*
 * Publisher profile lookup: the request carries a publisher id and the response wraps
 * PublisherProfileVm.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetPublisherProfileRequestDto : BaseRequestDto<GetPublisherProfileViewModel>;

public class GetPublisherProfileResponseDto : BaseResponseDto<PublisherProfileVm>;

public class GetPublisherProfileViewModel
{
    [Required]
    public long PublisherId { get; set; }
}

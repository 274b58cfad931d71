/*
 * Request and response types for the assisted-publishing overview, each typed on its own view
 * model.
 */
namespace JalriTia.Domain.Dtos.AssistedPublishingDtos;

public class GetAssistedPublishingRequestDto  : BaseRequestDto<GetAssistedPublishingViewModel> { }
public class GetAssistedPublishingResponseDto : BaseResponseDto<AssistedPublishingOverviewVm>  { }

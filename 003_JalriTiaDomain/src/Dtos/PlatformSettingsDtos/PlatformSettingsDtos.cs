/*
 * Envelopes for platform settings: reading takes only a UserByIdViewModel and returns a list of
 * PlatformSettingVm, while updating returns a StringPayload.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.PlatformSettingsDtos;

public class GetSettingsRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetSettingsResponseDto : BaseResponseDto<List<PlatformSettingVm>>;

public class UpdateSettingRequestDto : BaseRequestDto<UpdateSettingViewModel>;

public class UpdateSettingResponseDto : BaseResponseDto<StringPayload>;

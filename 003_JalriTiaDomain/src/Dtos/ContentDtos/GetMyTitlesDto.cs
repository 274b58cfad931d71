/*
 * Titles of one user, requested with a user-id view model and returned as a list of
 * TitleSummaryVm.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetMyTitlesRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetMyTitlesResponseDto : BaseResponseDto<List<TitleSummaryVm>>;

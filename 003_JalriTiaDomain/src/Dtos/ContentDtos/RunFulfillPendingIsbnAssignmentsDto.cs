/*
 * Pending ISBN assignment run, requested with a user-id view model; the response is a list of long
 * ids.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class RunFulfillPendingIsbnAssignmentsRequestDto : BaseRequestDto<UserByIdViewModel>;

public class RunFulfillPendingIsbnAssignmentsResponseDto : BaseResponseDto<List<long>>;

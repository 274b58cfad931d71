/*
 * ISBN pool status, requested with a user-id view model. It returns counts of available and
 * assigned pool entries and of open requests, plus pending assignments, each with its edition id
 * and creation time.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetIsbnPoolStatusRequestDto : BaseRequestDto<UserByIdViewModel>;

public class GetIsbnPoolStatusResponseDto : BaseResponseDto<IsbnPoolStatusVm>;

public class IsbnPoolStatusVm
{
    public int AvailableCount { get; set; }
    public int AssignedCount { get; set; }
    public int OpenRequestCount { get; set; }
    public List<PendingIsbnAssignmentVm> PendingAssignments { get; set; } = new List<PendingIsbnAssignmentVm>();
}

public class PendingIsbnAssignmentVm
{
    public long AssignmentId { get; set; }
    public long EditionId { get; set; }
    public DateTime CreatedAt { get; set; }
}

/*
 * Two queries keyed by a user view model: one lists claimable titles, the other lists pending
 * title claim requests.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class ListClaimableTitlesRequestDto : BaseRequestDto<UserByIdViewModel> { }

public class ListClaimableTitlesResponseDto : BaseResponseDto<List<ClaimableTitleVm>> { }

public class ListPendingTitleClaimsRequestDto : BaseRequestDto<UserByIdViewModel> { }

public class ListPendingTitleClaimsResponseDto : BaseResponseDto<List<TitleClaimRequestVm>> { }

/// <summary>
/// One pending claim: the title and the requesting user are each given by id and by display name,
/// plus when the request was made.
/// </summary>
public class TitleClaimRequestVm
{
    public long Id { get; set; }
    public long TitleId { get; set; }
    public string TitleName { get; set; } = string.Empty;
    public long RequestingUserId { get; set; }
    public string RequestingUsername { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

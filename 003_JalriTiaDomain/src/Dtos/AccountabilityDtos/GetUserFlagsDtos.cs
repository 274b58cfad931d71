using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.AccountabilityDtos;

/// <summary>
/// Flags held against a user, each with its reasons.
/// Request side reuses <see cref="UserByIdViewModel"/>.
/// </summary>
public class GetUserFlagsRequestDto : BaseRequestDto<UserByIdViewModel>
{
}

public class GetUserFlagsResponseDto : BaseResponseDto<List<UserFlagVm>>
{
}

public class UserFlagVm
{
    public long FlagId { get; set; }

    // ── Flag state ──────────────────────────────────────────────────────────────
    public string ResponseType { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public DateTime? BlockedUntil { get; set; }

    // ── Lifecycle metadata ───────────────────────────────────────────────────────
    public DateTime CreatedAt { get; set; }
    public DateTime? ResolvedAt { get; set; }

    // ── Multi-reason list — a flag can carry many reasons at once.
    public List<UserFlagReasonVm> Reasons { get; set; } = new();
}

public class UserFlagReasonVm
{
    public long ReasonId { get; set; }
    public string ReasonType { get; set; } = string.Empty;
    public string? Detail { get; set; }
    public bool IsResolved { get; set; }
    public DateTime CreatedAt { get; set; }
}

/*
 * Public author profile lookup by username. The response, AuthorPublicProfileVm, holds display
 * details, social links, a verification flag, a published-title count and the join time.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetAuthorProfileRequestDto : BaseRequestDto<GetAuthorProfileViewModel>;

public class GetAuthorProfileResponseDto : BaseResponseDto<AuthorPublicProfileVm>;

public class GetAuthorProfileViewModel
{
    /// <summary>
    /// Required rejects an empty or whitespace username, so the empty default fails validation.
    /// </summary>
    [Required]
    public string Username { get; set; } = string.Empty;
}

public class AuthorPublicProfileVm
{
    public long UserId { get; set; }
    public string Username { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string? Bio { get; set; }
    public bool HasAvatar { get; set; }
    public string? WebsiteUrl { get; set; }
    public string? TwitterUrl { get; set; }
    public string? LinkedInUrl { get; set; }
    public bool IsKycVerified { get; set; }
    public int PublishedTitleCount { get; set; }
    public DateTime JoinedAtUtc { get; set; }
}

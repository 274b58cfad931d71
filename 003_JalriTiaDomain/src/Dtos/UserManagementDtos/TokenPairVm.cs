/*
 * Holds an access token, a refresh token and a single ExpiresAt for the pair.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class TokenPairVm
{
    public string AccessToken { get; set; } = string.Empty;
    public string RefreshToken { get; set; } = string.Empty;
    public DateTime ExpiresAt { get; set; }
}

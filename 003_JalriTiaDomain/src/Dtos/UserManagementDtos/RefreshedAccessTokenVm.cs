/*
 * A newly issued access token paired with its expiry time.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RefreshedAccessTokenVm
    {
        public string AccessToken { get; set; } = string.Empty;
        public DateTime ExpiresAt { get; set; }
    }
}

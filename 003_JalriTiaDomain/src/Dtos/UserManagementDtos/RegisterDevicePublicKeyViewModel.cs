/*
 * Ties a Base64-encoded public key to a session by SessionId; neither field has validation
 * attributes.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterDevicePublicKeyViewModel
    {
        public long SessionId { get; set; }
        public string PublicKeyBase64 { get; set; } = string.Empty;
    }
}

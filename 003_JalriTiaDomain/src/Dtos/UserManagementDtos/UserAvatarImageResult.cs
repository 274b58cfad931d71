/*
 * Avatar bytes with their MIME type; both start as null, so whoever builds one must set them.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UserAvatarImageResult
    {
        public byte[] Bytes { get; set; } = null!;
        public string MimeType { get; set; } = null!;
    }
}

/*
 * Names by UserId the user whose avatar is fetched.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class GetUserAvatarViewModel
    {
        [Required]
        public long UserId { get; set; }
    }
}

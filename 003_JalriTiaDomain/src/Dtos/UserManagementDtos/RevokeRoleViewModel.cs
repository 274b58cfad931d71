/*
 * Input for removing one role, named by RoleId, from a target user, with a Reason whose custom
 * message appears when it is empty.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RevokeRoleViewModel
    {
        [Required]
        public long TargetUserId { get; set; }

        [Required]
        public long RoleId { get; set; }

        [Required(ErrorMessage = "A reason is required for every role revocation")]
        public string Reason { get; set; } = string.Empty;
    }
}

/*
 * Input naming the target user and a NewB2cObjectId; Required rejects an empty or missing object
 * id string.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RecoverAccountViaKycViewModel
    {
        [Required]
        public long TargetUserId { get; set; }

        [Required]
        public string NewB2cObjectId { get; set; } = string.Empty;
    }
}

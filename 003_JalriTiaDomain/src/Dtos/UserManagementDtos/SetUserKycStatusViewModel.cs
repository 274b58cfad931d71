/*
 * Input that sets a target user's IsVerified KYC flag to true or false.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class SetUserKycStatusViewModel
    {
        [Required]
        public long TargetUserId { get; set; }

        [Required]
        public bool IsVerified { get; set; }
    }
}

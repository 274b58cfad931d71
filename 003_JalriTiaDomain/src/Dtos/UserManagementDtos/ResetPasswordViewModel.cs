/*
 * Input for finishing a password reset: the reset code, the account's username or email, and the
 * new password entered twice, each field only Required with no length rule.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ResetPasswordViewModel
    {
        [Required]
        [Display(Name = "Reset Code")]
        public string Code { get; set; }

        [Required]
        [Display(Name = "UserName or Email Address")]
        public string UserIdentity { get; set; }

        [Required]
        [Display(Name = "New Password")]
        public string Password { get; set; }

        [Required]
        [Display(Name = "Confirm New Password")]
        public string RePassword { get; set; }
    }
}

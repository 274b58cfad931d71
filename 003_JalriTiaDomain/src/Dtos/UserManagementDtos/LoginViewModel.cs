/*
 * Login credentials: the identity accepts a username or an email and also passes through the
 * JavaScriptInjectionCheck attribute, while the password carries only Required.
 */
using JalriTia.Domain.Helper;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LoginViewModel
    {
        [Required]
        [Display(Name = "Username or Email Address")]
        [JavaScriptInjectionCheck(ErrorMessage = "The username contains potentially dangerous JavaScript.")]
        public string UserIdentity { get; set; }

        [Required]
        [Display(Name = "Password")]
        public string Password { get; set; }
    }
}

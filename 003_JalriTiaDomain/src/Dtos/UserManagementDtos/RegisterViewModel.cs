/*
 * Sign-up form model checked by data annotations; only Username, EmailAddress, Password,
 * RePassword and the newsletter flag are Required, and the other text fields pass validation when
 * null.
 */
using JalriTia.Domain.Helper;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RegisterViewModel
    {
        /// <summary>
        /// Username must be 8 to 200 characters, so a 7-character value fails and a 200-character
        /// one passes.
        /// </summary>
        [Required(ErrorMessage = "Username is required")]
        [Display(Name = "UserName")]
        [MinLength(8, ErrorMessage = "Username cannot be less than 8 Characters long")]
        [MaxLength(200, ErrorMessage = "Username cannot be more than 200 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The username contains potentially dangerous JavaScript.")]
        public string Username { get; set; }

        /// <summary>
        /// EmailAddress checks the format and MaxLength caps it at 200 characters; Required is what
        /// rejects a null or empty value.
        /// </summary>
        [EmailAddress]
        [Required(ErrorMessage = "Email Address is required")]
        [Display(Name = "Email Address")]
        [MaxLength(200, ErrorMessage = "Email Address cannot be more than 200 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The EmailAddress contains potentially dangerous JavaScript.")]
        public string EmailAddress { get; set; }


        /// <summary>
        /// PhoneNumber is optional and has no length or format rule beyond the
        /// JavaScriptInjectionCheck attribute.
        /// </summary>
        [Display(Name = "Phone Number")]
        [JavaScriptInjectionCheck(ErrorMessage = "The PhoneNumber contains potentially dangerous JavaScript.")]
        public string? PhoneNumber { get; set; }

        /// <summary>
        /// Name fields are optional because MinLength and MaxLength skip null, but any value given
        /// must be 3 to 100 characters, so "Al" fails.
        /// </summary>
        [Display(Name = "First Name")]
        [MinLength(3, ErrorMessage = "First name cannot be less than three characters")]
        [MaxLength(100, ErrorMessage = "First name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The FirstName contains potentially dangerous JavaScript.")]
        public string? FirstName { get; set; }

        [MinLength(3, ErrorMessage = "Middle name cannot be less than three characters")]
        [Display(Name = "Middle Name")]
        [MaxLength(100, ErrorMessage = "Middle name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The MiddleName contains potentially dangerous JavaScript.")]
        public string? MiddleName { get; set; }

        [MinLength(3, ErrorMessage = "Last name cannot be less than three characters")]
        [MaxLength(100, ErrorMessage = "Last name cannot be more than 100 characters")]
        [JavaScriptInjectionCheck(ErrorMessage = "The LastName contains potentially dangerous JavaScript.")]
        [Display(Name = "Last Name")]
        public string? LastName { get; set; }

        /// <summary>
        /// Provider has no attributes and keeps its default unless the request sets it.
        /// </summary>
        public string Provider { get; set; } = "Minovo";

        /// <summary>
        /// Password and RePassword each need at least 8 characters and have no upper bound here.
        /// </summary>
        [MinLength(8, ErrorMessage = "Password cannot be less than eight characters")]
        [Required(ErrorMessage = "Password is required")]
        [Display(Name = "Password")]
        public string Password { get; set; }

        [MinLength(8, ErrorMessage = "Confirm Password cannot be less than eight characters")]
        [Required(ErrorMessage = "Confirm Password is required")]
        [Display(Name = "Confirm Password")]
        public string RePassword { get; set; }

        /// <summary>
        /// A bool binds as false when the request leaves it out.
        /// </summary>
        [Required(ErrorMessage = "Recieve newsletter cannot be ignored")]
        [Display(Name = "Recieve NewsLetter")]
        public bool isNewsLetterEnabled { get; set; }

    }
}

/*
 * Request/response pair for confirming an email address with a code. Both fields are required, and
 * the address must also pass EmailAddress format validation.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ConfirmEmailRequestDto : BaseRequestDto<ConfirmEmailViewModel> { }
    public class ConfirmEmailViewModel
    {
        [Required]
        [EmailAddress]
        [Display(Name = "Email Address")]
        public string EmailAddress { get; set; }
        [Required]
        [Display(Name = "Confirmation Code")]
        public string Code { get; set; }
    }
    public class ConfirmEmailResponseDto : BaseResponseDto<string>
    { }
}

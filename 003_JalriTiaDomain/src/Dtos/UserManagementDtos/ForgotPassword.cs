/*
 * Request/response pair for starting a password reset. UserInput is required but has no format
 * check, so it accepts either a username or an email.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class ForgotPasswordRequestDto : BaseRequestDto<ForgotPasswordViewModel> { }
    public class ForgotPasswordViewModel
    {

        [Required]
        [Display(Name = "UserName or Email Address")]
        public string UserInput { get; set; }
    }
    public class ForgotPasswordResponseDto : BaseResponseDto<string>
    { }
}

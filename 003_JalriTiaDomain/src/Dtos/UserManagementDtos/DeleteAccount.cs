/*
 * Request/response pairs for requesting and for confirming account deletion. The file also defines
 * UserByIdViewModel, the user-id payload that several other requests reuse.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    #region Delete Account

    public class DeleteAccountRequestDto : BaseRequestDto<UserByIdViewModel>
    { }
    public class UserByIdViewModel
    {
        /// <summary>
        /// Required never fails on a long, so an omitted UserId binds as 0 and passes.
        /// </summary>
        [Required]
        [Display(Name = "User UserId")]
        public long UserId { get; set; }
    }
    public class DeleteAccountResponseDto : BaseResponseDto<string>
    { }

    #endregion

    #region confirm Delete Account

    public class ConfirmDeleteAccountRequestDto : BaseRequestDto<ConfirmDeleteAccountViewModel>
    { }

    public class ConfirmDeleteAccountResponseDto : BaseResponseDto<string>
    { }

    #endregion

}

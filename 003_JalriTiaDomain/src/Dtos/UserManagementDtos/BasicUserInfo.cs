/*
 * Request/response pair for fetching a user's basic details: the request names the user through
 * UserByIdViewModel, and the response returns an id, a username and an email.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    #region  get user info
    public class GetBasicUserInfoRequestDto : BaseRequestDto<UserByIdViewModel> { }

    public class GetBasicUserInfoResponseDto : BaseResponseDto<BasicUserDetailsViewModel>
    { }
    public class BasicUserDetailsViewModel
    {

        /// <summary>
        /// UserId is a string here, while UserByIdViewModel.UserId is a long, so filling this field
        /// takes an explicit conversion.
        /// </summary>
        [Display(Name = "User UserId")]
        [Required]
        public string UserId { get; set; }
        [Display(Name = "Username")]
        [Required]
        public string UserName { get; set; }
        [Display(Name = "User Email Address")]
        [Required]
        [EmailAddress]
        public string UserEmail { get; set; }

    }

    #endregion

}

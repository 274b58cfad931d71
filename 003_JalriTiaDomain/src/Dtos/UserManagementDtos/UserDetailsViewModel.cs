/*
 * User details read model layered on BasicUserDetailsViewModel and extended in turn by
 * FullUserProfileViewModel for the own-profile response.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class UserDetailsViewModel : BasicUserDetailsViewModel
    {
        /// <summary>
        /// PhoneNumber is Required and non-nullable here, unlike the optional phone number at
        /// registration.
        /// </summary>
        [Required]
        [Display(Name = "User Phone Number")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Join and last-login times are strings, so any formatting happens before they are set.
        /// </summary>
        [Display(Name = "Joined On")]
        public string? JoinedOn { get; set; }

        [Display(Name = "Last Login")]
        public string? LastOnlineOn { get; set; }

        [Display(Name = "First Name")]
        public string? FirstName { get; set; }

        [Display(Name = "Middle Name")]
        public string? MiddleName { get; set; }

        [Display(Name = "Last Name")]
        public string? LastName { get; set; }

        [Display(Name = "Is User Verified")]
        public bool isVerified { get; set; }

        [Display(Name = "Is User Known")]
        public bool isKyc { get; set; }

        [Display(Name = "Number of times User is Known")]
        public int NumberOfKyc { get; set; }

        [Display(Name = "Number of times User is Verified")]
        public int NumberOfVerification { get; set; }
        public bool HasActiveSubscription { get; set; }
        /// <summary>
        /// UserType defaults to Business unless it is set.
        /// </summary>
        public string UserType { get; set; } = "Business";

        public string? UserProfilePictureUrl { get; set; }

        public string? UserPublicUrl { get; set; }
    }
}

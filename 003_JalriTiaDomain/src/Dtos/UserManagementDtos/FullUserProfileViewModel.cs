/*
 * Profile read model returned for a user's own account, adding profile, social link and reputation
 * fields to everything in UserDetailsViewModel.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class FullUserProfileViewModel : UserDetailsViewModel
    {
        public string? Title { get; set; }             // Mr / Mrs / Ms / Dr / Prof / Chief / Hon / None
        public string? Bio { get; set; }
        public string? City { get; set; }
        public string? StateProvince { get; set; }
        public string? ProfileCountry { get; set; }
        public string? TimeZone { get; set; }          // IANA, e.g. "Africa/Lagos"
        public string? PreferredLanguage { get; set; }
        public string? Languages { get; set; }         // comma-separated ISO 639-1
        public string? WebsiteUrl { get; set; }
        public string? LinkedInUrl { get; set; }
        public string? TwitterUrl { get; set; }
        /// <summary>
        /// Order, rating and review figures are non-nullable, so a user with none of them reads as
        /// zero.
        /// </summary>
        public int CompletedOrders { get; set; }
        public decimal AverageRating { get; set; }
        public int TotalReviews { get; set; }
        public string AccountType { get; set; } = "Individual"; // "Individual" | "Business"
        /// <summary>
        /// HasAvatar only flags that an avatar exists; the image itself is not part of this model.
        /// </summary>
        public bool IsKycVerified { get; set; }
        public bool HasAvatar { get; set; }
    }
}

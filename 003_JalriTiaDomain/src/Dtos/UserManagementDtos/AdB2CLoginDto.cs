/*
 * Defines the AD B2C login request as a BaseRequestDto wrapping AdB2CLoginViewModel. It also
 * defines AdB2CLoginClientPayload, which carries a data string next to its own ReferralCode and
 * DeviceIdentifier.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class AdB2CLoginRequestDto : BaseRequestDto<AdB2CLoginViewModel> { }
    /// <summary>
    /// No property here has a validation attribute, so any field may arrive null or empty.
    /// </summary>
    public class AdB2CLoginViewModel
    {
        public string Username { get; set; }
        public string EmailAddress { get; set; }
        public string Provider { get; set; }
        public string Country { get; set; }
        public string LastCallLocation { get; set; }
        public string ADUserId { get; set; }

        /// <summary>
        /// Optional referral code carried with the login request.
        /// </summary>
        public string ReferralCode { get; set; }

        public string DeviceIdentifier { get; set; }
    }
    public class AdB2CLoginClientPayload
    {
        public string data { get; set; }

        /// <summary>See AdB2CLoginViewModel.ReferralCode above.</summary>
        public string ReferralCode { get; set; }

        public string DeviceIdentifier { get; set; }
    }
}

/*
 * Starts a KYB check for a business and its type; the result gives back a reference string and
 * three settings named app id, public key and widget id.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class StartKybVerificationViewModel
    {
        [Required]
        public long BusinessId { get; set; }

        /// <summary>
        /// Blank values fail [Required].
        /// </summary>
        [Required]
        public string BusinessType { get; set; } = string.Empty; 
    }

    public class StartKybVerificationResultVm
    {
        /// <summary>
        /// Shares its name and type with ConfirmKybVerificationViewModel.ReferenceId, the input of
        /// the confirm step.
        /// </summary>
        public string ReferenceId { get; set; } = string.Empty; 
        public string DojahAppId { get; set; } = string.Empty;
        public string DojahPublicKey { get; set; } = string.Empty;
        public string DojahWidgetId { get; set; } = string.Empty;
    }

    public class StartKybVerificationRequestDto : BaseRequestDto<StartKybVerificationViewModel>
    {
        public StartKybVerificationRequestDto() : base() { }
    }

    public class StartKybVerificationResponseDto : BaseResponseDto<StartKybVerificationResultVm>
    {
        public StartKybVerificationResponseDto() : base() { }
    }
}

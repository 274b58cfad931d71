/*
 * Defines the input and result of a KYB confirmation step: a reference string goes in, and a
 * verified flag with a status string comes back.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class ConfirmKybVerificationViewModel
    {
        /// <summary>
        /// The empty default fails [Required], so callers must send a non-blank reference.
        /// </summary>
        [Required]
        public string ReferenceId { get; set; } = string.Empty; 
    }

    public class ConfirmKybVerificationResultVm
    {
        public bool IsVerified { get; set; }
        public string Status { get; set; } = string.Empty;
    }

    public class ConfirmKybVerificationRequestDto : BaseRequestDto<ConfirmKybVerificationViewModel>
    {
        public ConfirmKybVerificationRequestDto() : base() { }
    }

    public class ConfirmKybVerificationResponseDto : BaseResponseDto<ConfirmKybVerificationResultVm>
    {
        public ConfirmKybVerificationResponseDto() : base() { }
    }
}

/*
 * Carries a dispute id and the reader's choice for resolving it, answered with a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class ResolveDisputeViewModel
    {
        [Required]
        public long DisputeId { get; set; }

        /// <summary>
        /// A free-form string; nothing in this type limits which choices are accepted.
        /// </summary>
        [Required]
        public string ReaderChoice { get; set; } = string.Empty;
    }

    public class ResolveDisputeRequestDto : BaseRequestDto<ResolveDisputeViewModel>
    {
        public ResolveDisputeRequestDto() : base() { }
    }

    public class ResolveDisputeResponseDto : BaseResponseDto<StringPayload>
    {
        public ResolveDisputeResponseDto() : base() { }
    }
}

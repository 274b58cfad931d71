/*
 * Names a business, its type and a target user to remove as an operator; unlike the add request,
 * it carries no role.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class RemoveBusinessOperatorViewModel
    {
        [Required]
        public long BusinessId { get; set; }

        [Required]
        public long TargetUserId { get; set; }

        /// <summary>
        /// The empty default fails [Required], so the type must be sent.
        /// </summary>
        [Required]
        public string BusinessType { get; set; } = string.Empty;
    }

    public class RemoveBusinessOperatorRequestDto : BaseRequestDto<RemoveBusinessOperatorViewModel>
    {
        public RemoveBusinessOperatorRequestDto() : base() { }
    }

    public class RemoveBusinessOperatorResponseDto : BaseResponseDto<StringPayload>
    {
        public RemoveBusinessOperatorResponseDto() : base() { }
    }
}

/*
 * Pairs a view model naming a business, a target user, a business type and a role with a request
 * wrapper and a StringPayload response.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class AddBusinessOperatorViewModel
    {
        [Required]
        public long BusinessId { get; set; }

        [Required]
        public long TargetUserId { get; set; }

        /// <summary>
        /// [Required] rejects null, empty and whitespace-only strings, so the empty defaults here
        /// and below fail validation unless a value is sent.
        /// </summary>
        [Required]
        public string BusinessType { get; set; } = string.Empty;

        [Required]
        public string RoleInBusiness { get; set; } = string.Empty;
    }

    public class AddBusinessOperatorRequestDto : BaseRequestDto<AddBusinessOperatorViewModel>
    {
        public AddBusinessOperatorRequestDto() : base() { }
    }

    public class AddBusinessOperatorResponseDto : BaseResponseDto<StringPayload>
    {
        public AddBusinessOperatorResponseDto() : base() { }
    }
}

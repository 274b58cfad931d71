/*
 * Targets one press capability by id; every other field is nullable, so a request can send only
 * the fields it sets, and the response is a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class UpdateCapabilityViewModel
    {
        [Required]
        public long CapabilityId { get; set; }

        public long? SizeId { get; set; }
        public long? MaterialId { get; set; }
        public long? BindingOptionId { get; set; }
        public long? CoverOptionId { get; set; }

        /// <summary>
        /// Null is distinct from false or 0, so an unsent flag or quantity can be told apart from
        /// an explicit false or 0.
        /// </summary>
        public bool? SupportsHardcover { get; set; }
        public bool? SupportsColor { get; set; }

        public int? MinOrderQty { get; set; }
        public int? MaxOrderQty { get; set; }
        public bool? IsActive { get; set; }
    }

    public class UpdateCapabilityRequestDto : BaseRequestDto<UpdateCapabilityViewModel>
    {
        public UpdateCapabilityRequestDto() : base() { }
    }

    public class UpdateCapabilityResponseDto : BaseResponseDto<StringPayload>
    {
        public UpdateCapabilityResponseDto() : base() { }
    }
}

/*
 * Requests the address disclosures for one order and answers with a list of AddressDisclosureVm
 * rows, each holding one street line, city, state or province, country code and contact phone.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    /// <summary>
    /// Every string defaults to empty, so an unset field reads as empty rather than null.
    /// </summary>
    public class AddressDisclosureVm
    {
        public string AddressLine1 { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string StateProvince { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;

        public string ContactPhoneNumber { get; set; } = string.Empty;
    }

    /// <summary>
    /// Input for the lookup; a value of 0 still satisfies [Required] on OrderId, since a long is
    /// never null.
    /// </summary>
    public class GetMyAddressDisclosuresViewModel
    {
        [Required]
        public long OrderId { get; set; }
    }

    public class GetMyAddressDisclosuresRequestDto : BaseRequestDto<GetMyAddressDisclosuresViewModel>
    {
        public GetMyAddressDisclosuresRequestDto() : base() { }
    }

    // 3. The Response Payload Wrapper
    public class GetMyAddressDisclosuresResponseDto : BaseResponseDto<List<AddressDisclosureVm>>
    {
        public GetMyAddressDisclosuresResponseDto() : base() { }
    }
}

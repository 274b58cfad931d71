/*
 * Request DTO for the privacy gate check, typing BaseRequestDto with
 * GetPrivacyGateStatusViewModel.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetPrivacyGateStatusRequestDto : BaseRequestDto<GetPrivacyGateStatusViewModel>
    {
        #region Constructors
        public GetPrivacyGateStatusRequestDto() : base() { }
        #endregion
    }
}

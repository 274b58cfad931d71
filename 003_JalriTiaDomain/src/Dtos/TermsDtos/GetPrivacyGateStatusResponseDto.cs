/*
 * Response DTO for the privacy gate check, carrying a PrivacyGateStatusVm result.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetPrivacyGateStatusResponseDto : BaseResponseDto<PrivacyGateStatusVm>
    {
        #region Constructors
        public GetPrivacyGateStatusResponseDto() : base() { }
        #endregion
    }
}

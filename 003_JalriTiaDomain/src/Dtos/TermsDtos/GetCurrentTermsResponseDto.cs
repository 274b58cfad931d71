/*
 * Response DTO returning the current terms as a TermsVersionVm.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetCurrentTermsResponseDto : BaseResponseDto<TermsVersionVm>
    {
        #region Constructors
        public GetCurrentTermsResponseDto() : base() { }
        #endregion
    }
}

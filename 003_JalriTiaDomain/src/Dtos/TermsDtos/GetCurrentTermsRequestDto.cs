/*
 * Request DTO for fetching current terms, typed with GetCurrentTermsViewModel.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetCurrentTermsRequestDto : BaseRequestDto<GetCurrentTermsViewModel>
    {
        #region Constructors
        public GetCurrentTermsRequestDto() : base() { }
        #endregion
    }
}

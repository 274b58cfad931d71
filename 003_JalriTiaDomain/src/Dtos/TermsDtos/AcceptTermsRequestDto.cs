/*
 * Request DTO for accepting terms, typing BaseRequestDto with AcceptTermsViewModel.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class AcceptTermsRequestDto : BaseRequestDto<AcceptTermsViewModel>
    {
        #region Constructors
        public AcceptTermsRequestDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for publishing a terms version, typed with PublishTermsVersionViewModel.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class PublishTermsVersionRequestDto : BaseRequestDto<PublishTermsVersionViewModel>
    {
        #region Constructors
        public PublishTermsVersionRequestDto() : base() { }
        #endregion
    }
}

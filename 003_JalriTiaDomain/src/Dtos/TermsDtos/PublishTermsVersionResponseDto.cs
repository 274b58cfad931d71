/*
 * Response DTO for publishing a terms version whose generic base carries an IDPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class PublishTermsVersionResponseDto : BaseResponseDto<IDPayload>
    {
        #region Constructors
        public PublishTermsVersionResponseDto() : base() { }
        #endregion
    }
}

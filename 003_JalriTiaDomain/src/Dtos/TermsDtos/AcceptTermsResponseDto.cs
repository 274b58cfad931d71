/*
 * Response DTO for accepting terms whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class AcceptTermsResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructors
        public AcceptTermsResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO for ticket creation whose generic base carries an IDPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class CreateSupportTicketResponseDto : BaseResponseDto<IDPayload>
    {
        #region Constructor
        public CreateSupportTicketResponseDto() : base() { }
        #endregion
    }
}

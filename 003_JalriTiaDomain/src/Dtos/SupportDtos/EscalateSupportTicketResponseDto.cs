/*
 * Response DTO for ticket escalation whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class EscalateSupportTicketResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public EscalateSupportTicketResponseDto() : base() { }
        #endregion
    }
}

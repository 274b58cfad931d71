/*
 * Response DTO for a ticket status change whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class UpdateSupportTicketStatusResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public UpdateSupportTicketStatusResponseDto() : base() { }
        #endregion
    }
}

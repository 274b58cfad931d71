/*
 * Response DTO for ticket assignment whose generic base carries a StringPayload result.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class AssignSupportTicketResponseDto : BaseResponseDto<StringPayload>
    {
        #region Constructor
        public AssignSupportTicketResponseDto() : base() { }
        #endregion
    }
}

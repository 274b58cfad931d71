/*
 * Response DTO for escalated tickets, carrying a list of AdminSupportTicketVm.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetEscalatedSupportTicketsResponseDto : BaseResponseDto<List<AdminSupportTicketVm>>
    {
        #region Constructor
        public GetEscalatedSupportTicketsResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO for listing all tickets, carrying a list of AdminSupportTicketVm.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetAllSupportTicketsResponseDto : BaseResponseDto<List<AdminSupportTicketVm>>
    {
        #region Constructor
        public GetAllSupportTicketsResponseDto() : base() { }
        #endregion
    }
}

/*
 * Response DTO for a user's own tickets, listing SupportTicketVm rather than the admin model.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetMySupportTicketsResponseDto : BaseResponseDto<List<SupportTicketVm>>
    {
        #region Constructor
        public GetMySupportTicketsResponseDto() : base() { }
        #endregion
    }
}

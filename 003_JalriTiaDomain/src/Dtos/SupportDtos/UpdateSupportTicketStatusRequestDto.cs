/*
 * Request DTO for changing a ticket's status, typing BaseRequestDto with
 * UpdateSupportTicketStatusViewModel.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class UpdateSupportTicketStatusRequestDto : BaseRequestDto<UpdateSupportTicketStatusViewModel>
    {
        #region Constructor
        public UpdateSupportTicketStatusRequestDto() : base() { }
        #endregion
    }
}

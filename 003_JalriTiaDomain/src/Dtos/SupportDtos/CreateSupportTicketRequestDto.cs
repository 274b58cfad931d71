/*
 * Request DTO for opening a support ticket, typing BaseRequestDto with
 * CreateSupportTicketViewModel.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class CreateSupportTicketRequestDto : BaseRequestDto<CreateSupportTicketViewModel>
    {
        #region Constructor
        public CreateSupportTicketRequestDto() : base() { }
        #endregion
    }
}

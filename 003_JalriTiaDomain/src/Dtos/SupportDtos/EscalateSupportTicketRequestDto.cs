/*
 * Request DTO for escalating a support ticket, typing BaseRequestDto with
 * EscalateSupportTicketViewModel.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class EscalateSupportTicketRequestDto : BaseRequestDto<EscalateSupportTicketViewModel>
    {
        #region Constructor
        public EscalateSupportTicketRequestDto() : base() { }
        #endregion
    }
}

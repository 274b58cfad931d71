/*
 * Request DTO for assigning a support ticket, typing BaseRequestDto with
 * AssignSupportTicketViewModel.
 */
namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class AssignSupportTicketRequestDto : BaseRequestDto<AssignSupportTicketViewModel>
    {
        #region Constructor
        public AssignSupportTicketRequestDto() : base() { }
        #endregion
    }
}

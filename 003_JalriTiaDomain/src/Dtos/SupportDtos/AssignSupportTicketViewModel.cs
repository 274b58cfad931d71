/*
 * Input naming a support ticket to assign; AssignToUserId is nullable and may be left out.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class AssignSupportTicketViewModel
    {
        [Required]
        public long TicketId { get; set; }

        public long? AssignToUserId { get; set; }
    }
}

/*
 * Input for changing a ticket's status; Status is a free string that Required only checks is
 * non-empty.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class UpdateSupportTicketStatusViewModel
    {
        [Required]
        public long TicketId { get; set; }

        [Required]
        public string Status { get; set; } = string.Empty;
    }
}

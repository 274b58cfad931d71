/*
 * Names by AddressId the address a delete request removes.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class DeleteUserAddressViewModel
    {
        [Required]
        public long AddressId { get; set; }
    }
}

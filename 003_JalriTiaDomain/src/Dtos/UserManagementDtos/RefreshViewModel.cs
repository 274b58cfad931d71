/*
 * Carries the refresh token, which must be non-empty to pass validation.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RefreshViewModel
    {
        [Required]
        public string RefreshToken { get; set; } = string.Empty;
    }
}

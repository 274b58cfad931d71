/*
 * Input naming which document type to fetch current terms for.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetCurrentTermsViewModel
    {
        [Required]
        public string DocType { get; set; } = string.Empty;
    }
}

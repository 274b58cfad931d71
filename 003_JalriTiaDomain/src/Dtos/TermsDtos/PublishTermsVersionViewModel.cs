/*
 * Input for publishing a new terms version; all four fields are Required, and only a missing
 * FullText gets a custom message.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class PublishTermsVersionViewModel
    {
        [Required]
        public string DocType { get; set; } = string.Empty;

        [Required]
        public string VersionLabel { get; set; } = string.Empty;

        [Required(ErrorMessage = "Full text is required")]
        public string FullText { get; set; } = string.Empty;

        [Required]
        public DateTime EffectiveFrom { get; set; }
    }
}

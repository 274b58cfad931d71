using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class AcceptTermsViewModel
    {
        [Required]
        public long VersionId { get; set; }

        // "app" for an in-app tap, "email" for one-tap consent from the email link.
        public string Method { get; set; } = "app";
    }
}

/*
 * Read model of a published terms version returned by the current-terms response, keeping the
 * publish time and the effective-from time as separate timestamps.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class TermsVersionVm
    {
        public long Id { get; set; }
        public string DocType { get; set; } = string.Empty;
        public string VersionLabel { get; set; } = string.Empty;
        public DateTime PublishedAt { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public string FullText { get; set; } = string.Empty;
    }
}

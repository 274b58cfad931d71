namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class PrivacyGateStatusVm
    {
        public bool RequiresConfirmation { get; set; }
        public long? VersionId { get; set; } // null when no privacy policy is published yet
        public string? VersionLabel { get; set; }
        public string? FullText { get; set; }
    }
}

/*
 * One published version of a terms document type, with a label, full text, publish and effective
 * dates, an IsCurrent flag and the id of any version that supersedes it.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class TermsVersion
{
    public long Id { get; set; }
    public TermsDocType DocType { get; set; }
    public string VersionLabel { get; set; } = string.Empty;
    public string FullText { get; set; } = string.Empty;
    public DateTime PublishedAt { get; set; }
    public DateTime EffectiveFrom { get; set; }
    public bool IsCurrent { get; set; }
    public long? SupersededByVersionId { get; set; }
}

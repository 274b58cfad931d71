/*
 * Points an edition at one stored item through an opaque StorageRef string, which defaults to
 * empty.
 */
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class ContentAsset
    {
        public long Id { get; set; }
        public long EditionId { get; set; }
        public string StorageRef { get; set; } = string.Empty;
        public Edition? Edition { get; set; }
    }
}

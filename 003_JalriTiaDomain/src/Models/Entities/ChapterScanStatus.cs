/*
 * Outcome of a chapter's content scan: pending, passed or flagged.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ChapterScanStatus
{
    Pending,
    Passed,
    Flagged
}

/*
 * Reasons a device can be flagged, such as multi-account abuse.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DeviceFlagReasonType
{
    MultiAccountAbuse,
    BanEvasion,
    Other
}

/*
 * Enum with two offline tiers, Serialized and Standalone.
 */
namespace JalriTia.Client.Content;

public enum OfflineTier
{
    Serialized,

    Standalone,
}

/*
 * Offline package tiers, split between serialized and standalone works.
 */
namespace JalriTia.Domain.Models.Entities;

public enum OfflinePackageTier
{
    Serialized,
    Standalone
}

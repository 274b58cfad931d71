/*
 * Tiers a genre can belong to: admin core, custom or popular.
 */
namespace JalriTia.Domain.Models.Entities;

public enum GenreTier
{
    AdminCore,
    Custom,
    Popular
}

/*
 * Kinds of story wiki entry: character, location or faction.
 */
namespace JalriTia.Domain.Models.Entities;

public enum StoryWikiEntryType
{
    Character,
    Location,
    Faction
}

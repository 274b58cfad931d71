/*
 * Kinds of reference popup: stat block, memory jog or author note.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ReferencePopupType
{
    StatBlock,
    MemoryJog,
    AuthorNote
}

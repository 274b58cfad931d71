/*
 * Edition formats, combining the book groups with the comic and audiobook types.
 */
namespace JalriTia.Domain.Models.Entities;

public enum EditionFormat
{
    Serialized,
    Standalone,
    BookSet,
    Comic,
    Audiobook
}

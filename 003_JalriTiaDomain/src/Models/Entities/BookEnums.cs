/*
 * Two enums: how a book is grouped, and its media type.
 */
namespace JalriTia.Domain.Models.Entities;

public enum BookGroup
{
    Serialized,
    Standalone,
    BookSet
}

public enum BookType
{
    Text,
    Comic,
    Audiobook
}

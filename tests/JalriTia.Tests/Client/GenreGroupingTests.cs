/*
 * Checks GenreGrouping.BuildGroups, which splits genres into parent groups holding their custom
 * children plus a separate list of popular tags, filtered by an optional search text.
 */
using Xunit;
using JalriTia.Client.Models;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Tests.Client;

public class GenreGroupingTests
{
    /// <summary>
    /// Custom genres point at a parent through ParentAdminCoreId; genre 7 points at an id with no
    /// parent in this list and genre 10 is archived, and neither appears in any result asserted
    /// below.
    /// </summary>
    private static readonly List<GenreVm> Genres =
    [
        new() { Id = 1, Name = "Science Fiction", Tier = "AdminCore" },
        new() { Id = 2, Name = "Fantasy", Tier = "AdminCore" },
        new() { Id = 3, Name = "Space Opera", Tier = "Custom", ParentAdminCoreId = 1 },
        new() { Id = 4, Name = "Cyberpunk", Tier = "Custom", ParentAdminCoreId = 1 },
        new() { Id = 5, Name = "Science Fantasy", Tier = "Custom", ParentAdminCoreId = 2 },
        new() { Id = 6, Name = "High Fantasy", Tier = "Custom", ParentAdminCoreId = 2 },
        new() { Id = 7, Name = "Orphan", Tier = "Custom", ParentAdminCoreId = 99 },
        new() { Id = 8, Name = "Slow burn", Tier = "Popular", ReadsCount = 5 },
        new() { Id = 9, Name = "Found family", Tier = "Popular", ReadsCount = 50 },
        new() { Id = 10, Name = "Retired", Tier = "Archived" },
    ];

    [Fact]
    public void ParentsSortByNameWithTheirChildrenAndPopularTagsSortByReads()
    {
        // Whitespace-only search applies no filter; parents and children sort by name, and popular
        // tags sort by ReadsCount descending, so 50 comes before 5.
        var (groups, popular) = GenreGrouping.BuildGroups(Genres, "  ");

        Assert.Equal(["Fantasy", "Science Fiction"], groups.Select(g => g.Name));
        Assert.Equal(["High Fantasy", "Science Fantasy"], groups[0].Select(g => g.Name));
        Assert.Equal(["Cyberpunk", "Space Opera"], groups[1].Select(g => g.Name));
        Assert.Equal([9L, 8L], popular.Select(g => g.Id));
    }

    [Fact]
    public void SearchKeepsAllChildrenOfAMatchingParentButOnlyMatchingChildrenOtherwise()
    {
        // The search matches regardless of case: Science Fiction matches itself and keeps both
        // children, Fantasy does not but stays with its one matching child, and no popular tag
        // matches.
        var (groups, popular) = GenreGrouping.BuildGroups(Genres, "SCI");

        Assert.Equal(["Fantasy", "Science Fiction"], groups.Select(g => g.Name));
        Assert.Equal(["Science Fantasy"], groups[0].Select(g => g.Name));
        Assert.Equal(2, groups[1].Count);
        Assert.Empty(popular);
    }
}

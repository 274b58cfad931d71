/*
 * Builds the picker's two sections from one genre list. The first holds name-sorted groups of
 * AdminCore parents, each with its Custom children linked by ParentAdminCoreId. The second holds
 * Popular tags sorted by ReadsCount. Search is a case-insensitive substring match on the trimmed
 * text. Genres of any other tier never appear, and neither do Custom children whose parent is
 * absent.
 */
using System.Collections.ObjectModel;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Client.Models;

/// <summary>
/// Flattens the tiered genre list into one grouped list for the picker. <c>"AdminCore"</c>
/// parents appear once at the top level; their <c>"Custom"</c> children are grouped under them;
/// <c>"Popular"</c> tags keep a flat section, ordered by usage descending.
///
/// Every returned sequence is already filtered by <paramref name="searchText"/>.
/// </summary>
public static class GenreGrouping
{
    public static (List<GenreGroupItem> StructuralGroups, List<GenreVm> PopularTags) BuildGroups(
        IEnumerable<GenreVm> allGenres, string? searchText)
    {
        // Materialised once, because the list is scanned again for each parent and once more for
        // the popular section.
        var genres = allGenres as IReadOnlyList<GenreVm> ?? allGenres.ToList();
        var query = searchText?.Trim() ?? string.Empty;
        // A search of only whitespace counts as no search.
        var hasQuery = query.Length > 0;

        var structuralGroups = new List<GenreGroupItem>();

        foreach (var parent in genres
            .Where(g => g.Tier == "AdminCore")
            .OrderBy(g => g.Name))
        {
            var children = genres
                .Where(g => g.Tier == "Custom" && g.ParentAdminCoreId == parent.Id)
                .OrderBy(g => g.Name)
                .ToList();

            if (!hasQuery)
            {
                structuralGroups.Add(new GenreGroupItem(parent, children));
                continue;
            }

            // Example with "sci": the parent "Science Fiction" keeps all its children. "Fantasy"
            // is kept with only a matching child such as "Science Fantasy". A parent with no match
            // in itself or its children is dropped.
            var parentMatches = parent.Name.Contains(query, StringComparison.OrdinalIgnoreCase);
            var matchingChildren = children
                .Where(g => g.Name.Contains(query, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (parentMatches)
            {
                // A name match on the parent keeps every child, not just the ones that also match.
                structuralGroups.Add(new GenreGroupItem(parent, children));
            }
            else if (matchingChildren.Count > 0)
            {
                // Otherwise the group is kept only when some child matches.
                structuralGroups.Add(new GenreGroupItem(parent, matchingChildren));
            }
        }

        // Ties in ReadsCount keep input order, because OrderByDescending is stable.
        var popularTags = genres
            .Where(g => g.Tier == "Popular" && (!hasQuery || g.Name.Contains(query, StringComparison.OrdinalIgnoreCase)))
            .OrderByDescending(g => g.ReadsCount)
            .ToList();

        return (structuralGroups, popularTags);
    }
}

/// <summary>
/// A list group: one parent genre plus its children. <see cref="Name"/> forwards to the
/// parent's <see cref="GenreVm.Name"/>.
/// </summary>
public class GenreGroupItem : ObservableCollection<GenreVm>
{
    /// <summary>
    /// The group's items are the children; the parent is held only here and exposed through Name.
    /// </summary>
    public GenreVm Parent { get; }

    public string Name => Parent.Name;

    public GenreGroupItem(GenreVm parent, IEnumerable<GenreVm> children) : base(children)
    {
        Parent = parent;
    }
}

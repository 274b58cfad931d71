using System.Collections.ObjectModel;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Client.Models;

/// <summary>
/// One top-level genre plus its child genres, shaped for a grouped genre picker.
/// </summary>
public class GenreGroupItem : ObservableCollection<GenreVm>
{
    public GenreGroupItem(GenreVm parent, IEnumerable<GenreVm> children) : base(children)
    {
        Parent = parent;
    }

    public GenreVm Parent { get; }
    public string Name => Parent.Name;
}

/// <summary>
/// Shapes a flat genre list into the grouped view. Pure
/// function — no page/platform references, so it runs in any context.
/// </summary>
public static class GenreGrouping
{
    /// <summary>
    /// Returns the grouped list (top-level genres and their children, both
    /// name-sorted) and the popular genres by read count, with an empty/blank
    /// <paramref name="searchText"/> yielding every group unfiltered and every
    /// popular genre.
    /// </summary>
    public static (List<GenreGroupItem> Grouped, List<GenreVm> Popular) BuildGroups(
        IEnumerable<GenreVm> allGenres, string? searchText)
    {
        var all = allGenres as IReadOnlyList<GenreVm> ?? allGenres.ToList();
        var query = searchText?.Trim() ?? string.Empty;
        var hasQuery = query.Length > 0;

        var topLevel = all.Where(g => g.Tier == "AdminCore").OrderBy(g => g.Name);

        var grouped = new List<GenreGroupItem>();
        foreach (var parent in topLevel)
        {
            var children = all.Where(g => g.Tier == "Custom" && g.ParentAdminCoreId == parent.Id)
                              .OrderBy(g => g.Name)
                              .ToList();

            if (!hasQuery)
                grouped.Add(new GenreGroupItem(parent, children));
            else
            {
                var parentMatches = parent.Name.Contains(query, StringComparison.OrdinalIgnoreCase);
                var matchingChildren = children.Where(g => g.Name.Contains(query, StringComparison.OrdinalIgnoreCase)).ToList();
                if (parentMatches)
                    grouped.Add(new GenreGroupItem(parent, children));
                else if (matchingChildren.Count > 0)
                    grouped.Add(new GenreGroupItem(parent, matchingChildren));
            }
        }

        var popular = all.Where(g => g.Tier == "Popular"
                                      && (!hasQuery || g.Name.Contains(query, StringComparison.OrdinalIgnoreCase)))
                         .OrderByDescending(g => g.ReadsCount)
                         .ToList();

        return (grouped, popular);
    }
}

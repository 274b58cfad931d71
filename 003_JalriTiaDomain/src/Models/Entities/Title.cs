/*
 * A book title with its slug, name, author, description, primary and optional custom genre, rating
 * average, lowest price, cover, publisher and status flags. Navigations lead to its author,
 * publisher, genres, editions and reviews.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class Title : BaseDbModel
{
    public string Slug { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public long AuthorUserId { get; set; }
    public string? Description { get; set; }
    public long PrimaryGenreId { get; set; }
    public long? CustomGenreId { get; set; }
    public decimal RatingAvg { get; set; }
    public decimal LowestPrice { get; set; }
    public bool IsPublished { get; set; }
    public string? CoverImagePath { get; set; }
    public string? CreditedAuthorName { get; set; }
    public long? PublisherId { get; set; }
    /// <summary>
    /// Defaults to true, so a new Title counts as author-linked unless this flag is cleared.
    /// </summary>
    public bool IsAuthorLinkConfirmed { get; set; } = true;
    public bool IsSponsoredByAuthor { get; set; }
    public bool IsFeatured { get; set; }
    public bool IsClaimable { get; set; }
    public bool IsLegallyTakenDown { get; set; }
    public DateTime? TakenDownAt { get; set; }

    // Navigation
    public User Author { get; set; } = null!;
    public Publisher? Publisher { get; set; }
    public Genre PrimaryGenre { get; set; } = null!;
    public Genre? CustomGenre { get; set; }

    /// <summary>
    /// Editions and Reviews start as empty lists, so items can be added to a new Title without a
    /// null check.
    /// </summary>
    public ICollection<Edition> Editions { get; set; } = new List<Edition>();
    public ICollection<TitleReview> Reviews { get; set; } = new List<TitleReview>();
}

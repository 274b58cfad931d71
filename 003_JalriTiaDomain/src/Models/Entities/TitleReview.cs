/*
 * A rating and an optional text review for one title.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class TitleReview : BaseDbModel
{
    public long TitleId { get; set; }
    public int Rating { get; set; }
    public string? ReviewText { get; set; }

    // Navigation
    public Title Title { get; set; } = null!;
}

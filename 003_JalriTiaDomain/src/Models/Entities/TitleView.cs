/*
 * Logs one view of a title.
 */
namespace JalriTia.Domain.Models.Entities;

public class TitleView
{
    public long Id { get; set; }
    public long TitleId { get; set; }
    /// <summary>
    /// Stamped in UTC when the object is constructed, not when it is saved.
    /// </summary>
    public DateTime ViewedAt { get; set; } = DateTime.UtcNow;
    public long? UserId { get; set; } // null if anonymous

    // Navigation
    public Title Title { get; set; } = null!;
}

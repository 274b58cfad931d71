/*
 * Carries a title id, an integer rating and review text, which may be null.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class SubmitTitleReviewViewModel
{
    public long TitleId { get; set; }
    public int Rating { get; set; }
    public string? ReviewText { get; set; }
}

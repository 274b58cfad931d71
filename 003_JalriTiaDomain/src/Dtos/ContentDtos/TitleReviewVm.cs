/*
 * Holds an integer rating and review text, which may be null.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class TitleReviewVm
{
    public int Rating { get; set; }
    public string? ReviewText { get; set; }
}

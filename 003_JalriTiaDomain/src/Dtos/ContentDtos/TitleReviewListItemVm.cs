/*
 * Holds one reviewer name string, which starts empty rather than null.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class TitleReviewListItemVm
{
    public string ReviewerName { get; set; } = string.Empty;
}

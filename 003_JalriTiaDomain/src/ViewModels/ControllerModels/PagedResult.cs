/*
 * Holds one page of items, which starts empty, plus paging numbers and a next-page flag; none of
 * these values is computed here.
 */
namespace JalriTia.Domain.ViewModels.ControllerModels;

public class PagedResult<T>
{
    public List<T> Items { get; set; } = [];
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int TotalCount { get; set; }
    public int TotalPages { get; set; }
    public bool HasNext { get; set; }
}

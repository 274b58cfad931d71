/*
 * Discovery author query and its summary row. The query defaults to the "Popular" metric, a 90-day
 * window and a take of 10, and each row reports title and activity counts.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class GetDiscoveryAuthorsViewModel
{
    [Required]
    public string Metric { get; set; } = "Popular";

    public int WindowDays { get; set; } = 90;

    public int Take { get; set; } = 10;
}

public class AuthorSummaryVm
{
    public long AuthorUserId { get; set; }

    public string AuthorName { get; set; } = string.Empty;

    public bool IsVerified { get; set; }

    public int TitleCount { get; set; }

    public int ActivityCount { get; set; }
}

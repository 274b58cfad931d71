/*
 * Request and response shapes for adding codes to the ISBN pool; the result reports how many codes
 * were added and lists the submitted codes that were rejected.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.ViewModels.ControllerModels;

namespace JalriTia.Domain.Dtos.ContentDtos;

public class AddIsbnPoolEntriesRequestDto : BaseRequestDto<AddIsbnPoolEntriesViewModel>;

public class AddIsbnPoolEntriesResponseDto : BaseResponseDto<AddIsbnPoolEntriesResultVm>;

public class AddIsbnPoolEntriesResultVm
{
    public int AddedCount { get; set; }
    public List<string> RejectedCodes { get; set; } = new List<string>();
}

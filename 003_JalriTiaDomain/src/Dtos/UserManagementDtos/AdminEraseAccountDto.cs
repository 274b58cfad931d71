using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    /// <summary>
    /// Request/response pair for an admin erasing a user's account.
    /// </summary>
    public class AdminEraseAccountRequestDto : BaseRequestDto<AdminEraseAccountViewModel> { }

    public class AdminEraseAccountResponseDto : BaseResponseDto<StringPayload> { }

    public class AdminEraseAccountViewModel
    {
        [Required]
        public long TargetUserId { get; set; }
        public string Reason { get; set; }
    }
}

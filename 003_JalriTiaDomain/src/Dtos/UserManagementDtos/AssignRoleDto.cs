using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    /// <summary>
    /// Request/response pair for an admin granting a role to a user.
    /// </summary>
    public class AssignRoleRequestDto : BaseRequestDto<AssignRoleViewModel> { }

    public class AssignRoleResponseDto : BaseResponseDto<StringPayload> { }

    public class AssignRoleViewModel
    {
        [Required]
        public long TargetUserId { get; set; }

        [Required]
        public long RoleId { get; set; }

        [Required(ErrorMessage = "A reason is required for every role grant")]
        public string Reason { get; set; } = string.Empty;
    }
}

/*
 * One role held by a user, with the time it was assigned.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class RoleVm
    {
        public long RoleId { get; set; }
        public string RoleName { get; set; } = string.Empty;
        public DateTime AssignedAt { get; set; }
    }
}

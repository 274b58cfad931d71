/*
 * Names by SessionId the session a logout request targets.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class LogoutViewModel
    {
        public long SessionId { get; set; }
    }
}

/*
 * Request DTO for a user's own support tickets, with a UserByIdViewModel payload.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetMySupportTicketsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetMySupportTicketsRequestDto() : base() { }
        #endregion
    }
}

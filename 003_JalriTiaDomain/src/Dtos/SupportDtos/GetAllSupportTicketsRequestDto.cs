/*
 * Request DTO for listing all support tickets, reusing UserByIdViewModel from the user-management
 * DTOs as its payload.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetAllSupportTicketsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetAllSupportTicketsRequestDto() : base() { }
        #endregion
    }
}

/*
 * Request DTO for listing escalated support tickets, reusing UserByIdViewModel from the
 * user-management DTOs as its payload.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.SupportDtos
{
    public class GetEscalatedSupportTicketsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        #region Constructor
        public GetEscalatedSupportTicketsRequestDto() : base() { }
        #endregion
    }
}

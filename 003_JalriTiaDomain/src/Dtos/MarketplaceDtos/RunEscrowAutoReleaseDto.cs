/*
 * Triggers an escrow auto-release run with a UserByIdViewModel input and returns a list of long
 * ids rather than a message.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class RunEscrowAutoReleaseRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        public RunEscrowAutoReleaseRequestDto() : base() { }
    }

    public class RunEscrowAutoReleaseResponseDto : BaseResponseDto<List<long>>
    {
        public RunEscrowAutoReleaseResponseDto() : base() { }
    }
}

/*
 * Request and response wrappers for an admin coin grant that returns a balance.
 */
namespace JalriTia.Domain.Dtos.LedgerDtos;

public class AdminGrantCoinsRequestDto : BaseRequestDto<AdminGrantCoinsViewModel>
{
}

public class AdminGrantCoinsResponseDto : BaseResponseDto<BalanceVm>
{
}

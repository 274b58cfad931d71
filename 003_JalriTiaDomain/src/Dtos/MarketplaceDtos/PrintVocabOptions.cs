/*
 * Request and response wrappers for creating a print option directly or proposing one, each
 * answered with an identifier payload.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.MarketplaceDtos;

public class CreatePrintOptionRequestDto : BaseRequestDto<CreatePrintOptionViewModel> { }

public class CreatePrintOptionResponseDto : BaseResponseDto<IDPayload> { }

public class ProposePrintOptionRequestDto : BaseRequestDto<ProposePrintOptionViewModel> { }

public class ProposePrintOptionResponseDto : BaseResponseDto<IDPayload> { }

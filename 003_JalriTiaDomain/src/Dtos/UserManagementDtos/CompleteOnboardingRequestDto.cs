/*
 * Request/response pair for completing onboarding: the request names a user by id, and the
 * response wraps its text in StringPayload.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{

    #region Complete Onboarding

    public class CompleteOnboardingRequestDto : BaseRequestDto<UserByIdViewModel>
    { }

    public class CompleteOnboardingResponseDto : BaseResponseDto<StringPayload>
    { }

    #endregion

}

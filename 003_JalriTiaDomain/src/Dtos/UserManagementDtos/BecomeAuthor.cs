/*
 * Request/response pair for the become-author call: the request names a user through
 * UserByIdViewModel, and the response payload is a plain string.
 */
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Helper;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    #region Become Author Dtos

    public class BecomeAuthorRequestDto : BaseRequestDto<UserByIdViewModel>
    { }
    public class BecomeAuthorResponseDto : BaseResponseDto<string>
    { }

    #endregion
}

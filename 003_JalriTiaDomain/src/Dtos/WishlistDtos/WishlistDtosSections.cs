/*
 * Request and response DTOs for three wishlist endpoints: adding a title, listing the caller's
 * wishlist and removing a title. Add and remove each send one TitleId and return a
 * WishlistActionResultVm whose Success flag reports the outcome. The listing request names the
 * user through UserByIdViewModel and returns a plain list of TitleSummaryVm.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Dtos.UserManagementDtos;

namespace JalriTia.Domain.Dtos.WishlistDtos
{
    //=================================================================================
    // SECTION: AddToWishlist Endpoint DTOs
    //=================================================================================

    #region AddToWishlist DTOS

    public class AddToWishlistRequestDto : BaseRequestDto<AddToWishlistViewModel> { }

    public class AddToWishlistViewModel
    {
        /// <summary>
        /// Required cannot fail on a long, so a missing TitleId arrives as 0 and passes this check.
        /// </summary>
        [Required]
        public long TitleId { get; set; }
    }

    public class AddToWishlistResponseDto : BaseResponseDto<WishlistActionResultVm> { }

    public class WishlistActionResultVm
    {
        /// <summary>
        /// Success defaults to false, so a result returned without setting it reads as a failure.
        /// </summary>
        public bool Success { get; set; }
    }

    #endregion

    //=================================================================================
    // SECTION: GetMyWishlist Endpoint DTOs
    //=================================================================================

    #region GetMyWishlist DTOS

    public class GetMyWishlistRequestDto : BaseRequestDto<UserManagementDtos.UserByIdViewModel> { }

    public class GetMyWishlistResponseDto : BaseResponseDto<List<TitleSummaryVm>> { }

    #endregion

    //=================================================================================
    // SECTION: RemoveFromWishlist Endpoint DTOs
    //=================================================================================

    #region RemoveFromWishlist DTOS

    public class RemoveFromWishlistRequestDto : BaseRequestDto<RemoveFromWishlistViewModel> { }

    public class RemoveFromWishlistViewModel
    {
        /// <summary>
        /// As in AddToWishlistViewModel, an omitted TitleId binds as 0 and still satisfies
        /// Required.
        /// </summary>
        [Required]
        public long TitleId { get; set; }
    }

    public class RemoveFromWishlistResponseDto : BaseResponseDto<WishlistActionResultVm> { }

    #endregion
}

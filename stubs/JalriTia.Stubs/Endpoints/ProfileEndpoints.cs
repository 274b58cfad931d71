/*
 * Stands in for the backend's profile endpoints under api/UserManagement (shared/jobs.md #6):
 * - GET GetMyProfile: the caller's profile fields, KYC flag, whether an avatar is stored, and stats
 *   (completedOrders = editions bought with money).
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class ProfileEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var users = routes.MapGroup("api/UserManagement");

        users.MapGet("GetMyProfile", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var user = caller.User;
                return Reply.Ok(new FullUserProfileViewModel
                {
                    UserId = user.Id.ToString(),
                    UserName = user.UserName,
                    UserEmail = user.Email,
                    FirstName = user.DisplayName,
                    PhoneNumber = string.Empty,
                    JoinedOn = user.JoinedAt.ToString("yyyy-MM-dd"),
                    UserType = "Individual",
                    Title = user.Title,
                    Bio = user.Bio,
                    City = user.City,
                    StateProvince = user.StateProvince,
                    ProfileCountry = user.Country,
                    TimeZone = user.TimeZone,
                    PreferredLanguage = user.PreferredLanguage,
                    Languages = user.Languages,
                    WebsiteUrl = user.WebsiteUrl,
                    LinkedInUrl = user.LinkedInUrl,
                    TwitterUrl = user.TwitterUrl,
                    CompletedOrders = store.Entitlements.Count(e => e.UserId == user.Id && e.ChapterId == null && e.AcquiredVia == EntitlementSource.Money),
                    IsKycVerified = user.IsKycVerified,
                    isKyc = user.IsKycVerified,
                    HasAvatar = user.AvatarBytes != null,
                });
            }
        });
    }
}

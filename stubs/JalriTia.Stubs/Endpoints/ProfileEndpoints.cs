/*
 * Stands in for the backend's profile and account endpoints under api/UserManagement:
 * - GET GetMyProfile: the caller's profile fields, KYC flag, whether an avatar is stored, and stats
 *   (completedOrders = editions bought with money, averageRating and totalReviews = the user's own reviews);
 * - POST UpdateProfile: stores the profile fields; firstName is not stored (the app sends its user
 *   name there, and user names, used in URLs, are not changed through the profile);
 * - POST UploadAvatar (multipart "file"): a JPEG, PNG, WebP or GIF of at most 5 MB becomes the avatar;
 * - POST BecomeAuthor: adds the Author role, which the next refreshed access token carries;
 * - POST DeleteAccount {userId}: makes a 6-digit code valid for 15 minutes and, in place of mailing
 *   it, writes it to the stand-in's log;
 * - POST ConfirmDeleteAccount {code, userId}: with that code, marks the user deleted and ends all
 *   their sessions.
 */
using System.Security.Cryptography;
using JalriTia.Domain.Constants;
using JalriTia.Domain.Dtos.UserManagementDtos;
using JalriTia.Domain.Models.BaseModels;
using JalriTia.Domain.Models.Entities;

namespace JalriTia.Stubs;

public class ProfileEndpoints : IEndpointGroup
{
    private const long MaxAvatarBytes = 5 * 1024 * 1024;
    private static readonly string[] AvatarMimeTypes = ["image/jpeg", "image/png", "image/webp", "image/gif"];
    private static readonly TimeSpan DeleteCodeLifetime = TimeSpan.FromMinutes(15);

    public void Map(IEndpointRouteBuilder routes)
    {
        var users = routes.MapGroup("api/UserManagement");

        users.MapGet("GetMyProfile", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var user = caller.User;
                var reviews = store.TitleReviews.Where(r => r.UserId == user.Id).ToList();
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
                    AverageRating = reviews.Count == 0 ? 0 : Math.Round((decimal)reviews.Average(r => r.Rating), 1),
                    TotalReviews = reviews.Count,
                    IsKycVerified = user.IsKycVerified,
                    isKyc = user.IsKycVerified,
                    HasAvatar = user.AvatarBytes != null,
                });
            }
        });

        users.MapPost("UpdateProfile", (UpdateProfileViewModel body, Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                var user = caller.User;
                (user.Title, user.Bio, user.City, user.StateProvince, user.Country) = (body.Title, body.Bio, body.City, body.StateProvince, body.Country);
                (user.TimeZone, user.PreferredLanguage, user.Languages) = (body.TimeZone, body.PreferredLanguage, body.Languages);
                (user.WebsiteUrl, user.LinkedInUrl, user.TwitterUrl) = (body.WebsiteUrl, body.LinkedInUrl, body.TwitterUrl);
            }
            return Reply.Ok(new StringPayload { data = caller.UserId.ToString() }, "Profile saved");
        });

        users.MapPost("UploadAvatar", async (HttpRequest request, Caller caller, StubStore store) =>
        {
            var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("file") : null;
            if (file is null || file.Length == 0)
                return Reply.Fail("Choose a photo to upload");
            if (!AvatarMimeTypes.Contains(file.ContentType.ToLowerInvariant()))
                return Reply.Fail("The photo must be a JPEG, PNG, WebP or GIF image", code: GeneralResponse.wrongFileFormatCode);
            if (file.Length > MaxAvatarBytes)
                return Reply.Fail("The photo must be at most 5 MB");

            using var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            lock (store.Gate)
                (caller.User.AvatarBytes, caller.User.AvatarMimeType) = (bytes.ToArray(), file.ContentType.ToLowerInvariant());
            return Reply.Ok(new StringPayload { data = caller.UserId.ToString() }, "Photo updated");
        });

        users.MapPost("BecomeAuthor", (Caller caller, StubStore store) =>
        {
            lock (store.Gate)
            {
                if (caller.User.Roles.Contains("Author", StringComparer.OrdinalIgnoreCase))
                    return Reply.Ok("Author", "You are already an author");
                caller.User.Roles.Add("Author");
            }
            return Reply.Ok("Author", "You are now an author");
        });

        users.MapPost("DeleteAccount", (UserByIdViewModel body, Caller caller, StubStore store, ILoggerFactory loggers) =>
        {
            if (body.UserId != caller.UserId)
                return Reply.Fail("You can only delete your own account", StatusCodes.Status403Forbidden);

            var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
            lock (store.Gate)
                (caller.User.PendingDeleteCode, caller.User.PendingDeleteCodeExpiresAt) = (code, DateTime.UtcNow + DeleteCodeLifetime);
            loggers.CreateLogger("JalriTia.Stubs.Mail").LogInformation(
                "Mail to {Email}: your code to delete the account {UserName} is {Code} (valid 15 minutes)", caller.User.Email, caller.User.UserName, code);
            return Reply.Ok("Code sent", $"We sent a confirmation code to {caller.User.Email}");
        });

        users.MapPost("ConfirmDeleteAccount", (ConfirmDeleteAccountViewModel body, Caller caller, StubStore store, AppTokens tokens) =>
        {
            if (body.UserId != caller.UserId)
                return Reply.Fail("You can only delete your own account", StatusCodes.Status403Forbidden);

            List<StubSession> sessions;
            lock (store.Gate)
            {
                var user = caller.User;
                if (user.PendingDeleteCode is null || user.PendingDeleteCode != body.Code.Trim() || user.PendingDeleteCodeExpiresAt <= DateTime.UtcNow)
                    return Reply.Fail("That code is wrong or has expired");
                (user.IsDeleted, user.PendingDeleteCode, user.PendingDeleteCodeExpiresAt) = (true, null, null);
                sessions = store.Sessions.Where(s => s.UserId == user.Id).ToList();
            }
            tokens.Revoke(sessions);
            return Reply.Ok("Deleted", "Your account has been deleted");
        });
    }
}

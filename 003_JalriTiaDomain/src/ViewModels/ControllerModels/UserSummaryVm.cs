/*
 * Summarises a user with init-only properties, so values are fixed once the object is built;
 * FullName defaults to empty and AvatarUrl is the only nullable field.
 */
namespace JalriTia.Domain.ViewModels.ControllerModels
{
    #nullable enable

    public class UserSummaryVm
    {
        public long Id { get; init; }
        public string FullName { get; init; } = string.Empty;
        public string? AvatarUrl { get; init; }
        public bool IsOnline { get; init; }
        public bool IsKycVerified { get; init; }
    }
}

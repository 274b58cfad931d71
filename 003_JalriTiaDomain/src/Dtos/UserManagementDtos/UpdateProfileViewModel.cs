/*
 * Carries profile text fields, each a nullable string that may be left null: name, title, bio,
 * location, time zone, languages and three link URLs.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class UpdateProfileViewModel
{
    public string? FirstName { get; set; }
    public string? Title { get; set; }
    public string? Bio { get; set; }
    public string? City { get; set; }
    public string? StateProvince { get; set; }
    public string? Country { get; set; }
    public string? TimeZone { get; set; }
    public string? PreferredLanguage { get; set; }
    public string? Languages { get; set; }
    public string? WebsiteUrl { get; set; }
    public string? LinkedInUrl { get; set; }
    public string? TwitterUrl { get; set; }
}

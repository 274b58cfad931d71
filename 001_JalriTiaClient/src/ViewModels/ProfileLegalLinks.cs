/*
 * Constant URLs for the privacy policy and terms of service pages.
 */
namespace JalriTia.Client.ViewModels;

public static class ProfileLegalLinks
{
    public const string PrivacyPolicyUrl = "https://reader-app.example/privacy";
    public const string TermsOfServiceUrl = "https://reader-app.example/terms";
}

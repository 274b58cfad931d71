/*
 * Carries the API base address and Azure AD B2C sign-in values as settable strings that start
 * empty.
 */
using JalriTia.Client.Configuration;
using Microsoft.Extensions.Configuration;

namespace JalriTia.PC.Services.Api;

public class AppSetting : IApiBaseUrlAccessor
{
    public string ApiBaseUrl { get; set; } = string.Empty;
    public string B2CInstance { get; set; } = string.Empty;
    public string B2CDomain { get; set; } = string.Empty;
    public string B2CSignUpSignInPolicyId { get; set; } = string.Empty;
    public string B2CNativeClientId { get; set; } = string.Empty;
    public string B2CRedirectUri { get; set; } = string.Empty;
    public string B2CApiScope { get; set; } = string.Empty;

    /// <summary>
    /// Trims trailing slashes from the instance so that joining never yields a double slash before
    /// "tfp".
    /// </summary>
    public string B2CAuthority => $"{B2CInstance.TrimEnd('/')}/tfp/{B2CDomain}/{B2CSignUpSignInPolicyId}";
}

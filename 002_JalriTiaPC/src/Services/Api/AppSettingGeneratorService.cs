/*
 * Builds an AppSetting from configuration keys. It throws InvalidOperationException as soon as a
 * required key is absent, so a missing setting stops generation instead of becoming an empty
 * value.
 */
using Microsoft.Extensions.Configuration;

namespace JalriTia.PC.Services.Api;

public class AppSettingGeneratorService: IAppSettingGeneratorService
{

    private readonly IConfiguration _configuration;

    public AppSettingGeneratorService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public AppSetting Generate()
    {
        // Every key except AzureAdB2C:RedirectUri is required. A missing redirect URI becomes
        // empty, which B2CAuthService treats as no override. A key that is present but set to an
        // empty string passes the null check unchanged.
        return new AppSetting
        {
            ApiBaseUrl = (_configuration["ApiBaseUrl"] ?? throw new InvalidOperationException("ApiBaseUrl not configured")),
            B2CInstance = (_configuration["AzureAdB2C:Instance"] ?? throw new InvalidOperationException("AzureAdB2C:Instance not configured")),
            B2CDomain = (_configuration["AzureAdB2C:Domain"] ?? throw new InvalidOperationException("AzureAdB2C:Domain not configured")),
            B2CSignUpSignInPolicyId = (_configuration["AzureAdB2C:SignUpSignInPolicyId"] ?? throw new InvalidOperationException("AzureAdB2C:SignUpSignInPolicyId not configured")),
            B2CNativeClientId = (_configuration["AzureAdB2C:NativeClientId"] ?? throw new InvalidOperationException("AzureAdB2C:NativeClientId not configured")),
            B2CRedirectUri = _configuration["AzureAdB2C:RedirectUri"] ?? string.Empty,
            B2CApiScope = (_configuration["AzureAdB2C:ApiScope"] ?? throw new InvalidOperationException("AzureAdB2C:ApiScope not configured"))
        };
    }
}

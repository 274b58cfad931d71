/*
 * Contract for a service that builds an AppSetting instance on request.
 */
namespace JalriTia.PC.Services.Api;

public interface IAppSettingGeneratorService
{
    AppSetting Generate();
}

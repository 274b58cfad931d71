/*
 * Contract with a single async method that takes a URL string to open.
 */
namespace JalriTia.Client.Platform;

public interface IUrlLauncherService
{
    Task OpenAsync(string url);
}

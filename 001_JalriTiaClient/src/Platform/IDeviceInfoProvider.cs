/*
 * Contract exposing two read-only strings: the platform and a device detail.
 */
namespace JalriTia.Client.Platform;

public interface IDeviceInfoProvider
{
    string Platform { get; }

    string DeviceDetail { get; }
}

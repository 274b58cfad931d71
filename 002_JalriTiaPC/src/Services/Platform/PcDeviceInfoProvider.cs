/*
 * Reports the host OS family and a description with the architecture; any OS other than Windows or
 * macOS is reported as Linux.
 */
using System.Runtime.InteropServices;
using JalriTia.Client.Platform;

namespace JalriTia.PC.Services.Platform;

public class PcDeviceInfoProvider : IDeviceInfoProvider
{
    public string Platform =>
        OperatingSystem.IsWindows() ? "Windows"
        : OperatingSystem.IsMacOS() ? "macOS"
        : "Linux";

    public string DeviceDetail => $"{RuntimeInformation.OSDescription} ({RuntimeInformation.OSArchitecture})";
}

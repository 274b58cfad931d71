using JalriTia.Client.Security;

namespace JalriTia.PC.Services.Security;

/// <summary>Desktops have no root or jailbreak check, so the device counts as sound.</summary>
public class NoOpDeviceIntegrityService : IDeviceIntegrityService
{
    public bool IsCompromised() => false;
}

/*
 * Vault key provider for unsupported platforms: it throws PlatformNotSupportedException as soon as
 * it is called.
 */
using System;
using System.Threading.Tasks;
using JalriTia.Client.Content;

namespace JalriTia.PC.Services.Content;

public class UnsupportedVaultKeyProvider : IDeviceVaultKeyProvider
{
    public Task<byte[]> GetOrCreateKeyAsync() =>
        throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");
}

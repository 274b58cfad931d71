/*
 * Used where device identity keys cannot be stored. Each method throws
 * PlatformNotSupportedException directly from its expression body when it is called, rather than
 * returning a faulted task.
 */
using System;
using System.Threading.Tasks;
using JalriTia.Client.Security;

namespace JalriTia.PC.Services.Content;

public class UnsupportedDeviceIdentityKeyService : IDeviceIdentityKeyService
{
    public Task<string> GetOrCreatePublicKeyBase64Async() =>
        throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");

    public Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64) =>
        throw new PlatformNotSupportedException(
            "Offline reading is only available on Windows in this build.");
}

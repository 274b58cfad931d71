/*
 * Contract that supplies a Base64 public key and unwraps Base64 encrypted content keys to hex.
 */
namespace JalriTia.Client.Security;

public interface IDeviceIdentityKeyService
{
    Task<string> GetOrCreatePublicKeyBase64Async();

    Task<string> UnwrapContentKeyHexAsync(string encryptedContentKeyBase64);
}

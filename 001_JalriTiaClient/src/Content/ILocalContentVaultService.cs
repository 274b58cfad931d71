/*
 * Contract for a store keyed by chapter id that saves text, comic pages or audio, each with a hex
 * content key and a UTC expiry. The matching TryDecrypt methods return nullable results.
 */
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Client.Content;

public interface ILocalContentVaultService
{
    Task SaveEncryptedAsync(long chapterId, string encryptedContent, string contentKeyHex, DateTime expiresAtUtc);

    Task<string?> TryDecryptAsync(long chapterId);

    Task SaveEncryptedComicAsync(long chapterId, List<OfflinePackagePageVm> pages, string contentKeyHex, DateTime expiresAtUtc);

    Task<List<VaultComicPage>?> TryDecryptComicAsync(long chapterId);

    Task SaveEncryptedAudioAsync(long chapterId, byte[] encryptedAudioBytes, string mimeType, string contentKeyHex, DateTime expiresAtUtc);

    Task<VaultAudio?> TryDecryptAudioAsync(long chapterId);

    Task<bool> IsCachedAsync(long chapterId);

    Task RemoveAsync(long chapterId);

    /// <summary>
    /// Unlike RemoveAsync, this takes no chapter id, so it covers the whole store.
    /// </summary>
    Task WipeAllAsync();
}

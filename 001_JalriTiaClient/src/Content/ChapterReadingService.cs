/*
 * Serves chapter text, comic pages and audiobook audio to the reader, trying the on-device vault
 * first and falling back to the server with a fresh access token. The three download methods share
 * one sequence: refuse on a compromised device, get a token, register the device public key,
 * request an offline package, check it carries the expected payload, unwrap the content key with
 * the device private key, then store the still-encrypted payload in the vault and return its
 * expiry. The whole-book download lists an edition's chapters, skips those already packaged and
 * dispatches each one by format while reporting progress. Failures become result objects or null
 * rather than exceptions, except PlatformNotSupportedException from downloads.
 */
using System.Linq;
using JalriTia.Client.Auth;
using JalriTia.Client.Security;
using JalriTia.Client.Services;
using JalriTia.Domain.Dtos.ContentDtos;
using JalriTia.Domain.Models.Entities;
using Serilog;

namespace JalriTia.Client.Content
{
    /// <summary>
    /// Holds no mutable state of its own; every field is an injected dependency, so concurrent
    /// calls only share what those dependencies share.
    /// </summary>
    public class ChapterReadingService : IChapterReadingService
    {
        /// <summary>
        /// The only route to the server: content fetch, package issue, key registration, chapter
        /// listing, and stream-URL construction all go through it.
        /// </summary>
        private readonly IJalriTiaApiClient _api;

        /// <summary>
        /// Supplies the bearer token; a null token ends each method before any server call.
        /// </summary>
        private readonly IAuthSessionService _authSession;

        /// <summary>
        /// Read side (TryDecrypt*) yields null when there is nothing it can hand back, which makes
        /// the caller fall through to the network; write side (SaveEncrypted*) stores packages.
        /// </summary>
        private readonly ILocalContentVaultService _vault;

        /// <summary>
        /// Consulted only by the three download methods, not by the reads, so content already in
        /// the vault stays readable regardless of this check.
        /// </summary>
        private readonly IDeviceIntegrityService _deviceIntegrity;

        /// <summary>
        /// Provides the public key registered with the server and performs the private-key unwrap
        /// of each package's content key.
        /// </summary>
        private readonly IDeviceIdentityKeyService _deviceIdentityKey;

        /// <summary>
        /// Stores the five dependencies as given; no argument is checked here.
        /// </summary>
        public ChapterReadingService(IJalriTiaApiClient api, IAuthSessionService authSession, ILocalContentVaultService vault, IDeviceIntegrityService deviceIntegrity, IDeviceIdentityKeyService deviceIdentityKey)
        {
            _api = api;
            _authSession = authSession;
            _vault = vault;
            _deviceIntegrity = deviceIntegrity;
            _deviceIdentityKey = deviceIdentityKey;
        }

        // Tells the server this device's public identity key, so chapters can be
        // wrapped (encrypted) to this specific device. Called before each offline
        // download.
        private async Task RegisterDevicePublicKeyAsync(string accessToken)
        {
            // The key is fetched or created on every call, so each download re-registers it rather
            // than remembering an earlier registration.
            var publicKey = await _deviceIdentityKey.GetOrCreatePublicKeyBase64Async();
            var regResponse = await _api.RegisterDevicePublicKeyAsync(publicKey, accessToken);
            // "00" is the success code throughout this class; any other code is only logged, so
            // the download carries on and the package issue call decides the outcome.
            if (regResponse.ResponseCode != "00")
            {
                Log.Warning("ChapterReadingService.RegisterDevicePublicKeyAsync: server rejected registration — {Message}", regResponse.ResponseMessage);
            }
        }

        /// <inheritdoc />
        public async Task<ChapterReadResult> GetChapterAsync(long chapterId, bool allowOfflineCache = true)
        {
            // 1. Offline-first: a decryptable vault row means no network round trip
            //    at all.
            if (allowOfflineCache)
            {
                // The vault read comes before the token check, so a stored chapter opens even when
                // signed out or offline; the result is built unlocked with no price.
                var localHtml = await _vault.TryDecryptAsync(chapterId);
                if (localHtml is not null)
                {
                    return new ChapterReadResult
                    {
                        Success = true,
                        ServedFromOfflineCache = true,
                        Content = new ChapterContentVm
                        {
                            ChapterId = chapterId,
                            ContentText = localHtml,
                            IsLocked = false
                        }
                    };
                }
            }

            // 2. Not in the vault — fetch from the server.
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            // Also reached with allowOfflineCache false, in which case a vault copy is ignored
            // entirely.
            if (accessToken == null)
            {
                return new ChapterReadResult { Success = false, ErrorMessage = "Sign-in expired. Please sign in again." };
            }

            // Only the server call is guarded; an exception from the vault read above propagates
            // to the caller.
            try
            {
                var response = await _api.GetChapterContentAsync(chapterId, accessToken);
                // A non-"00" code and a missing payload both count as failure, and the server's
                // message is passed through as-is, possibly null.
                if (response.ResponseCode != "00" || response.Response == null)
                {
                    return new ChapterReadResult { Success = false, ErrorMessage = response.ResponseMessage };
                }

                var content = response.Response;
                // A locked chapter still yields Success true, with IsLocked and the price copied
                // from the server, so the UI can offer unlocking instead of an error.
                return new ChapterReadResult
                {
                    Success = true,
                    IsLocked = content.IsLocked,
                    PriceToUnlock = content.PriceToUnlock,
                    Content = content
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, "ChapterReadingService.GetChapterAsync failed for chapter {ChapterId}", chapterId);
                // Exception detail goes only to the log; the reader sees a fixed connection
                // message.
                return new ChapterReadResult { Success = false, ErrorMessage = "Could not reach JalriTia. Check your connection." };
            }
        }

        /// <inheritdoc />
        public async Task<DateTime?> DownloadForOfflineAsync(long chapterId)
        {
            // Integrity check first: a jailbroken/rooted device must not receive a
            // fresh export package.
            if (_deviceIntegrity.IsCompromised())
            {
                // Returns null like every other failure, so only the log says the refusal came
                // from the integrity check.
                Log.Warning("ChapterReadingService.DownloadForOfflineAsync: refused for chapter {ChapterId} — device integrity check failed", chapterId);
                return null;
            }

            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return null;
            }

            try
            {
                // The device's public key is registered FIRST — the key wrap inside
                // the package is addressed to it, so it must be on record server-side.
                await RegisterDevicePublicKeyAsync(accessToken);

                // The same issue call serves all three formats; which payload must be present is
                // decided by the check that follows.
                var issueResponse = await _api.IssueOfflinePackageAsync(chapterId, accessToken);
                if (issueResponse.ResponseCode != "00" || issueResponse.Response == null)
                {
                    Log.Warning("ChapterReadingService.DownloadForOfflineAsync: issue rejected for chapter {ChapterId} — {Message}", chapterId, issueResponse.ResponseMessage);
                    return null;
                }

                var package = issueResponse.Response;
                // A null or empty text payload stops here, as a package meant for a comic or audio
                // edition would.
                if (string.IsNullOrEmpty(package.EncryptedContent))
                {
                    Log.Warning("ChapterReadingService.DownloadForOfflineAsync: chapter {ChapterId} package has no text content (wrong format?)", chapterId);
                    return null;
                }

                // Unwrap the content key WITH THIS DEVICE'S OWN private key, then
                // store the still-encrypted payload. Decryption keeps happening on
                // every subsequent read.
                var contentKeyHex = await _deviceIdentityKey.UnwrapContentKeyHexAsync(package.EncryptedContentKey);
                // The unwrapped key is saved alongside the ciphertext, and ExpiresAt is both
                // stored and returned as the success signal.
                await _vault.SaveEncryptedAsync(chapterId, package.EncryptedContent, contentKeyHex, package.ExpiresAt);
                return package.ExpiresAt;
            }
            // A device with no offline key store refuses with PlatformNotSupportedException, which
            // goes on to the caller so the reader sees that refusal's message.
            catch (Exception ex) when (ex is not PlatformNotSupportedException)
            {
                // Any other failure, including a failed unwrap or vault write, is logged and
                // reported as null.
                Log.Error(ex, "ChapterReadingService.DownloadForOfflineAsync failed for chapter {ChapterId}", chapterId);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<ComicPageReadResult> GetComicPageAsync(long chapterId, int pageIndex, bool allowOfflineCache = true)
        {
            // Same offline-first ordering as text chapters: a decryptable comic
            // vault row means no network round trip at all.
            if (allowOfflineCache)
            {
                var localPages = await _vault.TryDecryptComicAsync(chapterId);
                // The whole comic row is decrypted to serve one page; an index not in the vault
                // falls through to the server. Example: pages 0–9 stored, pageIndex 12 requested →
                // network fetch.
                var localPage = localPages?.FirstOrDefault(p => p.PageIndex == pageIndex);
                if (localPage is not null)
                {
                    return new ComicPageReadResult
                    {
                        Success = true,
                        ServedFromOfflineCache = true,
                        ImageBytes = localPage.ImageBytes
                    };
                }
            }

            // Same sign-in failure text as the chapter path, so the UI can treat both alike.
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return new ComicPageReadResult { Success = false, ErrorMessage = "Sign-in expired. Please sign in again." };
            }

            try
            {
                // Success, IsLocked and the bytes are copied from the fetch result unchanged, so a
                // locked page comes back as a result rather than an exception.
                var fetch = await _api.GetComicPageImageAsync(chapterId, pageIndex, accessToken);
                return new ComicPageReadResult
                {
                    Success = fetch.Success,
                    IsLocked = fetch.IsLocked,
                    ImageBytes = fetch.Bytes
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, "ChapterReadingService.GetComicPageAsync failed for chapter {ChapterId} page {PageIndex}", chapterId, pageIndex);
                // Only exceptions produce the connection message; an unsuccessful fetch result is
                // returned through the copy above.
                return new ComicPageReadResult { Success = false, ErrorMessage = "Could not reach JalriTia. Check your connection." };
            }
        }

        /// <inheritdoc />
        public async Task<DateTime?> DownloadComicForOfflineAsync(long chapterId)
        {
            // Integrity check first — same reasoning as text chapters above.
            if (_deviceIntegrity.IsCompromised())
            {
                Log.Warning("ChapterReadingService.DownloadComicForOfflineAsync: refused for chapter {ChapterId} — device integrity check failed", chapterId);
                return null;
            }

            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return null;
            }

            try
            {
                // Same issue -> unwrap -> store flow as DownloadForOfflineAsync, but
                // on the comic axis: the export package carries encrypted per-page
                // image bytes instead of an encrypted text blob.
                // Device public key registered first — see DownloadForOfflineAsync.
                await RegisterDevicePublicKeyAsync(accessToken);

                var issueResponse = await _api.IssueOfflinePackageAsync(chapterId, accessToken);
                if (issueResponse.ResponseCode != "00" || issueResponse.Response == null)
                {
                    Log.Warning("ChapterReadingService.DownloadComicForOfflineAsync: issue rejected for chapter {ChapterId} — {Message}", chapterId, issueResponse.ResponseMessage);
                    return null;
                }

                var package = issueResponse.Response;
                // The property pattern rejects both a null page list and an empty one.
                if (package.ComicPages is not { Count: > 0 })
                {
                    Log.Warning("ChapterReadingService.DownloadComicForOfflineAsync: chapter {ChapterId} package has no pages (wrong format?)", chapterId);
                    return null;
                }

                var contentKeyHex = await _deviceIdentityKey.UnwrapContentKeyHexAsync(package.EncryptedContentKey);
                // The page list is handed to the vault in the form the package delivered it.
                await _vault.SaveEncryptedComicAsync(chapterId, package.ComicPages, contentKeyHex, package.ExpiresAt);
                return package.ExpiresAt;
            }
            catch (Exception ex) when (ex is not PlatformNotSupportedException)
            {
                Log.Error(ex, "ChapterReadingService.DownloadComicForOfflineAsync failed for chapter {ChapterId}", chapterId);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<AudioReadResult> GetAudioAsync(long chapterId, bool allowOfflineCache = true)
        {
            // Offline-first, as above.
            if (allowOfflineCache)
            {
                // A vault hit returns bytes and MIME type and leaves StreamUrl null, which is how
                // callers tell the two playback sources apart.
                var localAudio = await _vault.TryDecryptAudioAsync(chapterId);
                if (localAudio is not null)
                {
                    return new AudioReadResult
                    {
                        Success = true,
                        ServedFromOfflineCache = true,
                        AudioBytes = localAudio.AudioBytes,
                        MimeType = localAudio.MimeType
                    };
                }
            }

            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return new AudioReadResult { Success = false, ErrorMessage = "Sign-in expired. Please sign in again." };
            }

            // Just the stream-URL derivation — nothing is fetched here.
            try
            {
                // The URL is formed locally from the chapter id and token; Success becomes true
                // once a string exists, and IsLocked is never set on this path.
                var streamUrl = _api.GetChapterAudioStreamUrl(chapterId, accessToken);
                return new AudioReadResult { Success = true, StreamUrl = streamUrl };
            }
            catch (Exception ex)
            {
                Log.Error(ex, "ChapterReadingService.GetAudioAsync failed for chapter {ChapterId}", chapterId);
                // Only an exception while forming the URL leads here, since nothing is fetched.
                return new AudioReadResult { Success = false, ErrorMessage = "Could not reach JalriTia. Check your connection." };
            }
        }

        /// <inheritdoc />
        public async Task<DateTime?> DownloadAudioForOfflineAsync(long chapterId)
        {
            // Integrity check first — same reasoning as text chapters.
            if (_deviceIntegrity.IsCompromised())
            {
                Log.Warning("ChapterReadingService.DownloadAudioForOfflineAsync: refused for chapter {ChapterId} — device integrity check failed", chapterId);
                return null;
            }

            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return null;
            }

            try
            {
                // Same issue -> unwrap -> store flow as the text and comic downloads,
                // but on the audio axis — the export package carries one encrypted
                // audio blob. Register this device's public key first, so the wrap
                // targets the device doing the reading.
                await RegisterDevicePublicKeyAsync(accessToken);

                var issueResponse = await _api.IssueOfflinePackageAsync(chapterId, accessToken);
                if (issueResponse.ResponseCode != "00" || issueResponse.Response == null)
                {
                    Log.Warning("ChapterReadingService.DownloadAudioForOfflineAsync: issue rejected for chapter {ChapterId} — {Message}", chapterId, issueResponse.ResponseMessage);
                    return null;
                }

                var package = issueResponse.Response;
                // Rejects a null or zero-length audio array alike.
                if (package.EncryptedAudioBytes is not { Length: > 0 })
                {
                    Log.Warning("ChapterReadingService.DownloadAudioForOfflineAsync: chapter {ChapterId} package has no audio (wrong format?)", chapterId);
                    return null;
                }

                var contentKeyHex = await _deviceIdentityKey.UnwrapContentKeyHexAsync(package.EncryptedContentKey);
                // A missing MIME type falls back to "audio/mpeg", so the vault always receives a
                // type.
                await _vault.SaveEncryptedAudioAsync(chapterId, package.EncryptedAudioBytes, package.AudioMimeType ?? "audio/mpeg", contentKeyHex, package.ExpiresAt);
                return package.ExpiresAt;
            }
            catch (Exception ex) when (ex is not PlatformNotSupportedException)
            {
                Log.Error(ex, "ChapterReadingService.DownloadAudioForOfflineAsync failed for chapter {ChapterId}", chapterId);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<List<DownloadableChapterVm>?> GetDownloadableChaptersAsync(long editionId)
        {
            // Null on a missing token, matching the other failures below.
            var accessToken = await _authSession.GetValidAccessTokenAsync();
            if (accessToken == null)
            {
                return null;
            }

            try
            {
                var response = await _api.GetDownloadableChaptersAsync(editionId, accessToken);
                // Any non-"00" code becomes null, so callers see null for every failure; a "00"
                // response passes its payload through unchanged.
                return response.ResponseCode == "00" ? response.Response : null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "ChapterReadingService.GetDownloadableChaptersAsync failed for edition {EditionId}", editionId);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<(int Succeeded, int Failed)> DownloadWholeBookForOfflineAsync(
            long editionId,
            EditionFormat format,
            IProgress<(int Done, int Total)>? progress = null)
        {
            // A null listing returns (0, 0), the same tally as an edition with nothing left to
            // download.
            var chapters = await GetDownloadableChaptersAsync(editionId);
            if (chapters == null)
            {
                return (0, 0);
            }

            // Chapters that already have an active offline package are skipped.
            var toDownload = chapters.Where(c => !c.HasActiveOfflinePackage).ToList();
            // Succeeded plus failed equals the filtered count once the loop finishes.
            var succeeded = 0;
            var failed = 0;
            var done = 0;
            // The first report goes out before any download, so the UI learns the total at once.
            // Example: 10 chapters, 3 already packaged → (0, 7), then (1, 7) … (7, 7).
            progress?.Report((done, toDownload.Count));

            // Chapters download one at a time in list order, each repeating the integrity check,
            // token fetch and key registration.
            foreach (var chapter in toDownload)
            {
                // Any format other than Comic or Audiobook takes the text path.
                var downloaded = format switch
                {
                    EditionFormat.Comic => await DownloadComicForOfflineAsync(chapter.ChapterId),
                    EditionFormat.Audiobook => await DownloadAudioForOfflineAsync(chapter.ChapterId),
                    _ => await DownloadForOfflineAsync(chapter.ChapterId)
                };

                // A PlatformNotSupportedException from a download escapes the loop, abandoning the
                // remaining chapters and returning no tally.
                if (downloaded.HasValue)
                {
                    succeeded++;
                }
                else
                {
                    // Locked chapters, rejected packages and transient errors all
                    // land here, silently.
                    failed++;
                }

                done++;
                progress?.Report((done, toDownload.Count));
            }

            // Only counts come back; which chapters failed is recorded solely in the log.
            return (succeeded, failed);
        }
    }
}
